/*
 * Shows the last win amount on this object's label as a whole number with separators.
 */
using UnityEngine;

public class LastWinLabel : MonoSingleton<LastWinLabel> {
    public void UpdateLastWin(decimal amount) {
        GetComponent<UILabel>().text = amount.ToString(Game.numberFormatInt);
    }
}
