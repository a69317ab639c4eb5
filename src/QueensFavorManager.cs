/*
 * Keeps favor progress and charged spins in two PlayerPrefs keys and writes to disk after every
 * change. Progress is capped at 1 and spins at 100.
 */
using UnityEngine;

// The queen's favor: progress (0 to 1) gained from wins, charged over a number of spins.
public class QueensFavorManager : DefaultHandler<QueensFavorManager> {
    const string ProgressKey = "queens_favor_progress";
    const string SpinsKey = "queens_favor_spins";
    const int SpinsToCharge = 100;

    public void ResetFavor() {
        Save(0f, 0);
    }

    public void Gain50PercentProgress() {
        Save(Mathf.Min(1f, PlayerPrefs.GetFloat(ProgressKey, 0f) + 0.5f), PlayerPrefs.GetInt(SpinsKey, 0));
    }

    public void Charge75PercentSpins() {
        // Adds 75 spins (100 * 3 / 4) capped at 100, so 40 charged spins become 100.
        Save(PlayerPrefs.GetFloat(ProgressKey, 0f), Mathf.Min(SpinsToCharge, PlayerPrefs.GetInt(SpinsKey, 0) + SpinsToCharge * 3 / 4));
    }

    void Save(float progress, int spins) {
        PlayerPrefs.SetFloat(ProgressKey, progress);
        PlayerPrefs.SetInt(SpinsKey, spins);
        PlayerPrefs.Save();
    }
}
