using UnityEngine;

public class PlayerScore : MonoSingleton<PlayerScore> {

    private const string SeenBetCountKey = "seen_bet_count";

    public UILabel creditsLabel;
    public UILabel levelLabel;

    /// <summary>
    /// Shown while a bet unlocked by levelling up has not been looked at in the bet list.
    /// </summary>
    public GameObject newBetAvailable;

    void Start() {
        UpdateCreditsText();
        UpdatePlayerLevelText();
    }

    public void SetCredits(decimal credits) {
        App.Player.credits = credits;
        UpdateCreditsText();
    }

    /// <summary>
    /// Adds credits; the label follows after labelDelay seconds. postStats tells the listeners of
    /// "UpdatePlayerStats"; save stores the player.
    /// </summary>
    public void AddCredits(decimal amount, float labelDelay, bool postStats = false, bool save = true) {
        App.Player.credits += amount;
        if (save) {
            App.Player.SaveState();
        }
        if (labelDelay > 0) {
            Invoke("UpdateCreditsText", labelDelay);
        }
        else {
            UpdateCreditsText();
        }
        if (postStats) {
            NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
        }
    }

    public void RemoveCredits(decimal amount) {
        App.Player.credits = System.Math.Max(App.Player.credits - amount, 0);
        App.Player.SaveState();
        UpdateCreditsText();
    }

    public void UpdatePlayerLevelText() {
        if (levelLabel) {
            levelLabel.text = App.Player.level.ToString(Game.numberFormatInt);
        }
        if (!PlayerPrefs.HasKey(SeenBetCountKey)) {
            PlayerPrefs.SetInt(SeenBetCountKey, Economy.getBetCount());
        }
        if (newBetAvailable) {
            NGUITools.SetActive(newBetAvailable, Economy.getBetCount() > PlayerPrefs.GetInt(SeenBetCountKey));
        }
    }

    public void ClearNewBetAvailable() {
        PlayerPrefs.SetInt(SeenBetCountKey, Economy.getBetCount());
        if (newBetAvailable) {
            NGUITools.SetActive(newBetAvailable, false);
        }
    }

    private void UpdateCreditsText() {
        if (creditsLabel) {
            creditsLabel.text = App.Player.credits.ToString(Game.numberFormatInt);
        }
    }
}
