/*
 * Deletes every PlayerPrefs key, resetting all locally stored player data.
 */
using UnityEngine;

public static class DebugGame {
    public static void ResetPlayer() {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
