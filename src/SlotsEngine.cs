using System.Collections.Generic;
using UnityEngine;

public class SlotsEngine : MonoSingletonSelfGenerating<SlotsEngine> {

    public enum State {
        AUTOSPIN,
        OVERLAY
    }

    public SlotMachine machine = new SlotMachine();

    /// <summary>
    /// The selected bet: a bet of Economy's ladder, or during a game event a level from 1 to 10.
    /// </summary>
    public decimal betLevelSelection;

    /// <summary>
    /// The running game event, or null in normal play.
    /// </summary>
    public GameEvent currentGameEvent;

    private HashSet<State> states = new HashSet<State>();

    void Awake() {
        SetBetLevel(Economy.getBet(0));
        NotificationCenter.DefaultCenter.AddObserver(this, "OnAutoSpinStart");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnAutoSpinEnd");
    }

    void OnAutoSpinStart() {
        states.Add(State.AUTOSPIN);
    }

    void OnAutoSpinEnd() {
        states.Remove(State.AUTOSPIN);
    }

    public bool HasState(State state) {
        return states.Contains(state);
    }

    /// <summary>
    /// Selects the highest unlocked bet of the ladder that does not exceed bet (the lowest bet if
    /// all do).
    /// </summary>
    public void SetBetLevel(decimal bet) {
        ApplyBet(Economy.getBet(LadderIndex(bet)));
    }

    public void IncrementBet() {
        ApplyBet(Economy.getBet(Mathf.Min(LadderIndex(betLevelSelection) + 1, Economy.getBetCount() - 1)));
    }

    public void DecrementBet() {
        ApplyBet(Economy.getBet(Mathf.Max(LadderIndex(betLevelSelection) - 1, 0)));
    }

    /// <summary>
    /// Sets the bet level as given, off the ladder (game events bet levels 1 to 10).
    /// </summary>
    public void AdjustBetLevel(decimal level) {
        ApplyBet(level);
    }

    private void ApplyBet(decimal bet) {
        betLevelSelection = bet;
        machine.currentPlayPrice = machine.PlayPriceForBetLevel(bet);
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

    /// <summary>
    /// Stops auto-spin and the auto spins still pending, telling the listeners.
    /// </summary>
    public void CancelAutoAndPending() {
        if (HasState(State.AUTOSPIN)) {
            NotificationCenter.DefaultCenter.PostNotification(this, "OnAutoSpinEnd");
        }
        states.Remove(State.AUTOSPIN);
    }

    /// <summary>
    /// Covers the machine while a level transition runs; LevelManager removes it when the level is loaded.
    /// </summary>
    public void AddOverlay() {
        states.Add(State.OVERLAY);
    }

    public void RemoveOverlay() {
        states.Remove(State.OVERLAY);
    }

    public int GetGameEventCurrencyExchange() {
        return currentGameEvent != null ? currentGameEvent.currencyExchange : 0;
    }

    public int GetGameEventSpinCurrency() {
        return currentGameEvent != null ? currentGameEvent.spinCurrency : 0;
    }

    /// <summary>
    /// The running event's score; eventType names the event (empty for the running one), any other
    /// event scores 0.
    /// </summary>
    public long GetGameEventScore(string eventType) {
        if (currentGameEvent == null || (!string.IsNullOrEmpty(eventType) && eventType != currentGameEvent.type.ToString())) {
            return 0;
        }
        return currentGameEvent.score;
    }

    public int GetLastWinPoints() {
        return currentGameEvent != null ? currentGameEvent.lastWinPoints : 0;
    }
}
