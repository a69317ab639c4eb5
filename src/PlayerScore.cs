using UnityEngine;

public class PlayerScore : MonoSingleton<PlayerScore> {

    private const string SeenBetCountKey = "seen_bet_count";

    public UILabel creditsLabel;
    public UILabel levelLabel;

    // Shown while a bet unlocked by levelling up has not been looked at in the bet list.
    public GameObject newBetAvailable;

    void Start() {
        UpdateCreditsText();
        UpdatePlayerLevelText();
    }

    public void SetCredits(decimal credits) {
        App.Player.credits = credits;
        UpdateCreditsText();
    }

    // Adds credits and saves the player; the label follows after labelDelay seconds. Every caller
    // passes postStats false and save true.
    public void AddCredits(decimal amount, float labelDelay, bool postStats = false, bool save = true) {
        App.Player.credits += amount;
        App.Player.SaveState();
        if (labelDelay > 0) {
            Invoke("UpdateCreditsText", labelDelay);
        }
        else {
            UpdateCreditsText();
        }
    }

    public void RemoveCredits(decimal amount) {
        App.Player.credits = System.Math.Max(App.Player.credits - amount, 0);
        App.Player.SaveState();
        UpdateCreditsText();
    }

    public void UpdatePlayerLevelText() {
        levelLabel.text = App.Player.level.ToString(Game.numberFormatInt);
        if (!PlayerPrefs.HasKey(SeenBetCountKey)) {
            PlayerPrefs.SetInt(SeenBetCountKey, Economy.getBetCount());
        }
        NGUITools.SetActive(newBetAvailable, Economy.getBetCount() > PlayerPrefs.GetInt(SeenBetCountKey));
    }

    public void ClearNewBetAvailable() {
        PlayerPrefs.SetInt(SeenBetCountKey, Economy.getBetCount());
        NGUITools.SetActive(newBetAvailable, false);
    }

    private void UpdateCreditsText() {
        creditsLabel.text = App.Player.credits.ToString(Game.numberFormatInt);
    }
}
