using System.Collections.Generic;

public class GameEvent {

    public enum Type {
        WinningsTarget
    }

    public class Reward {
        public string name;
        public long softCurrencyTarget;
    }

    public Type type = Type.WinningsTarget;
    public List<Reward> rewards = new List<Reward>();
    public long score;
    public int hardCurrencyAmount;
    public int spinCurrency;
    public int currencyExchange = 1;
    public int lastWinPoints;

    // The first reward whose target the score has not reached yet, else the last one.
    public Reward getCurrentReward() {
        foreach (Reward reward in rewards) {
            if (score < reward.softCurrencyTarget) {
                return reward;
            }
        }
        return rewards.Count > 0 ? rewards[rewards.Count - 1] : null;
    }

    // Share (0 to 1) of the current reward's target that the score has reached.
    public decimal getCurrentProgress() {
        Reward reward = getCurrentReward();
        if (reward == null || reward.softCurrencyTarget <= 0) {
            return 0;
        }
        return System.Math.Min(1m, (decimal)score / reward.softCurrencyTarget);
    }
}
