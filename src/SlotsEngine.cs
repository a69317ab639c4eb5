using UnityEngine;

public class SlotsEngine : MonoSingletonSelfGenerating<SlotsEngine> {

    public enum State {
        AUTOSPIN
    }

    public SlotMachine machine = new SlotMachine();

    // The selected bet: a bet of Economy's ladder, or during a game event a level from 1 to 10.
    public decimal betLevelSelection;

    public GameEvent currentGameEvent;

    // Covers the machine while a level transition runs; LevelManager lifts it when the level is loaded.
    public GameObject overlay;

    private bool autoSpinning;

    void Awake() {
        SetBetLevel(Economy.getBet(0));
        NotificationCenter.DefaultCenter.AddObserver(this, "OnAutoSpinStart");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnAutoSpinEnd");
    }

    void OnAutoSpinStart() {
        autoSpinning = true;
    }

    void OnAutoSpinEnd() {
        autoSpinning = false;
    }

    public bool HasState(State state) {
        return autoSpinning;
    }

    // Selects the highest unlocked bet of the ladder that does not exceed bet (the lowest bet if all do).
    public void SetBetLevel(decimal bet) {
        ApplyBet(Economy.getBet(LadderIndex(bet)));
    }

    public void IncrementBet() {
        ApplyBet(Economy.getBet(Mathf.Min(LadderIndex(betLevelSelection) + 1, Economy.getBetCount() - 1)));
    }

    public void DecrementBet() {
        ApplyBet(Economy.getBet(Mathf.Max(LadderIndex(betLevelSelection) - 1, 0)));
    }

    // Sets the bet level as given, off the ladder (game events bet levels 1 to 10).
    public void AdjustBetLevel(decimal level) {
        ApplyBet(level);
    }

    private void ApplyBet(decimal bet) {
        betLevelSelection = bet;
        machine.currentPlayPrice = machine.PlayPriceForBetLevel(bet);
        RefreshBetList();
    }

    private int LadderIndex(decimal bet) {
        int index = 0;
        for (int i = 1; i < Economy.getBetCount(); i++) {
            if (Economy.getBet(i) <= bet) {
                index = i;
            }
        }
        return index;
    }

    public void CancelAutoAndPending() {
        if (autoSpinning) {
            NotificationCenter.DefaultCenter.PostNotification(this, "OnAutoSpinEnd");
        }
        autoSpinning = false;
    }

    public void AddOverlay() {
        NGUITools.SetActive(overlay, true);
    }

    public void RemoveOverlay() {
        NGUITools.SetActive(overlay, false);
    }

    public int GetGameEventCurrencyExchange() {
        return currentGameEvent != null ? currentGameEvent.currencyExchange : 0;
    }

    public int GetGameEventSpinCurrency() {
        return currentGameEvent != null ? currentGameEvent.spinCurrency : 0;
    }

    // The running event's score (its one caller passes an empty eventType).
    public long GetGameEventScore(string eventType) {
        return currentGameEvent != null ? currentGameEvent.score : 0;
    }

    public int GetLastWinPoints() {
        return currentGameEvent != null ? currentGameEvent.lastWinPoints : 0;
    }

    // The bet list shows every bet change, also those made outside it (plus/minus, the bet prompt).
    private void RefreshBetList() {
        BetPopupList betList = BetPopupList.Instance;
        if (betList && currentGameEvent == null) {
            betList.UpdateBetSelection();
            betList.SetText();
        }
    }
}
