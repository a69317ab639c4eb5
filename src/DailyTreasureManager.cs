/*
 * Deletes the stored last daily treasure collection and writes PlayerPrefs to disk at once.
 */
using UnityEngine;

public static class DailyTreasureManager {
    public static void HardReset() {
        PlayerPrefs.DeleteKey("daily_treasure_last_collect");
        PlayerPrefs.Save();
    }
}
