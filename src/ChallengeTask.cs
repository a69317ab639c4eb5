/*
 * Holds one challenge's goal and progress and round-trips them through a string-keyed dictionary
 * that keeps decimals as invariant-culture strings. ChallengeTracker adds progress only when
 * Counts accepts an event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

// One tracked challenge: reach goalCount events of its type; with a threshold (amount > 0) only
// events whose value reaches the threshold count, one each.
public class ChallengeTask {
    public int id;
    public ChallengeType type;
    public string notificationName;
    public decimal goalCount;
    public decimal amount;
    public string machine;
    /// <summary>
    /// Starts at 0 for a new task; ChallengeTracker clamps it to goalCount on completion.
    /// </summary>
    public decimal progress;

    public ChallengeTask(int id, ChallengeType type, string notificationName, decimal goalCount, decimal amount, string machine) {
        this.id = id;
        this.type = type;
        this.notificationName = notificationName;
        this.goalCount = goalCount;
        this.amount = amount;
        this.machine = machine;
    }

    public ChallengeTask(Dictionary<string, object> data) {
        id = Convert.ToInt32(data["id"]);
        type = ChallengeType.FromId(Convert.ToInt32(data["type"]));
        notificationName = (string)data["notification"];
        goalCount = decimal.Parse((string)data["count"], CultureInfo.InvariantCulture);
        amount = decimal.Parse((string)data["amount"], CultureInfo.InvariantCulture);
        machine = (string)data["machine"];
        progress = decimal.Parse((string)data["progress"], CultureInfo.InvariantCulture);
    }

    public bool isComplete() {
        return progress >= goalCount;
    }

    public bool Counts(decimal value, string machineName) {
        // An empty machine matches any machine, including the null passed for events that have
        // none.
        if (!string.IsNullOrEmpty(machine) && machine != machineName)
            return false;
        if (amount <= 0)
            return true;
        // With lower-is-better, amount 3 accepts 1, 2 and 3 but not 0 or 4; otherwise a value of
        // 500 against amount 200 counts.
        return type.lowerIsBetter ? (value > 0 && value <= amount) : value >= amount;
    }

    /// <summary>
    /// Keys and formats match the dictionary constructor, so a saved task reads back unchanged.
    /// </summary>
    public Dictionary<string, object> Serialize() {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["id"] = id;
        data["type"] = type.id;
        data["notification"] = notificationName;
        data["count"] = goalCount.ToString(CultureInfo.InvariantCulture);
        data["amount"] = amount.ToString(CultureInfo.InvariantCulture);
        data["machine"] = machine;
        data["progress"] = progress.ToString(CultureInfo.InvariantCulture);
        return data;
    }
}
