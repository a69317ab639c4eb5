/*
 * Flips the stored high roller flag between 0 and 1 and saves it; any stored value other than 1
 * becomes 1.
 */
using UnityEngine;

public class HighRollerManager : DefaultHandler<HighRollerManager> {
    const string Key = "high_roller_mode";

    public void ToggleHighRollerMode() {
        PlayerPrefs.SetInt(Key, PlayerPrefs.GetInt(Key, 0) == 1 ? 0 : 1);
        PlayerPrefs.Save();
    }
}
