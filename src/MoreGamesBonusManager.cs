/*
 * Deletes the stored more-games bonus flag and writes PlayerPrefs to disk at once.
 */
using UnityEngine;

public static class MoreGamesBonusManager {
    public static void HardReset() {
        PlayerPrefs.DeleteKey("more_games_bonus_collected");
        PlayerPrefs.Save();
    }
}
