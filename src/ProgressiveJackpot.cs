using System.Globalization;
using UnityEngine;

// A progressive jackpot pool per unit of bet, kept in PlayerPrefs under its id; it pays the pool times the bet.
[System.Serializable]
public class ProgressiveJackpot {
    public int id;

    public ProgressiveJackpot(int id) {
        this.id = id;
    }

    private string Key {
        get { return "progressive_jackpot_" + id; }
    }

    public bool DataReady() {
        return PlayerPrefs.HasKey(Key);
    }

    public decimal jackpotTotalForBetLevel(decimal bet) {
        return decimal.Parse(PlayerPrefs.GetString(Key), CultureInfo.InvariantCulture) * bet;
    }
}
