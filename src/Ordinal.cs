/*
 * Picks the English ordinal suffix for a place, one of st, nd, rd or th.
 */
using UnityEngine;

public class Ordinal : MonoBehaviour {

    public void SetOrdinalString(int place) {
        GetComponent<UILabel>().text = Suffix(place);
    }

    public static string GetOrdinalFormat(int place) {
        return place + Suffix(place);
    }

    private static string Suffix(int place) {
        // Checks the last two digits first, so 112 gets th while 122 gets nd.
        if (place % 100 >= 11 && place % 100 <= 13) {
            return "th";
        }
        switch (place % 10) {
            case 1: return "st";
            case 2: return "nd";
            case 3: return "rd";
            default: return "th";
        }
    }
}
