/*
 * Describes one daily goal and its live state. The constructor stores the definition; setUp resets
 * completion, picks this round's target from goalValues and picks a reward that matches how hard
 * that target is. getSerializableObject and parseSerializableObject write and read the live state,
 * including parameter values, as a string-keyed dictionary. Numbers are stored as
 * invariant-culture strings so they read back the same in any locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class GoalInfo {
    public string identifier;
    public int tier;
    public int weight;
    public decimal conditions;
    public decimal[] rewards;
    public string goalValues;
    public bool firstGoal;
    public bool forceTest;
    public GoalUIType uiType;
    public List<string> ParameterKeys = new List<string>();
    /// <summary>
    /// Has one entry per declared key, which stays null until set or restored; a restore can also
    /// add keys that are not declared.
    /// </summary>
    public Dictionary<string, object> parameters = new Dictionary<string, object>();

    public bool isAvailable;
    public bool completed;
    public int challengeId;
    public decimal currentGoalValue;
    public decimal currentReward;
    public string description = string.Empty;
    public string buttonDescription = string.Empty;
    public string defaultDescription = string.Empty;

    // goalValues is one value ("1"), a list to pick from ("10,15,20") or an inclusive range ("2-3");
    // rewards run from the easiest value to the hardest.
    public GoalInfo(string identifier, int tier, int weight, decimal conditions, decimal[] rewards, string goalValues,
        bool firstGoal = false, GoalUIType uiType = GoalUIType.Text, string[] parameterKeys = null) {
        this.identifier = identifier;
        this.tier = tier;
        this.weight = weight;
        this.conditions = conditions;
        this.rewards = rewards;
        this.goalValues = goalValues;
        this.firstGoal = firstGoal;
        this.uiType = uiType;
        if (parameterKeys != null)
            ParameterKeys.AddRange(parameterKeys);
        // Seeds each declared key with null so it is serialized even before a value is set.
        foreach (string key in ParameterKeys)
            parameters[key] = null;
    }

    public void setUp() {
        completed = false;
        challengeId = 0;

        decimal difficulty = 0;
        string[] options = goalValues.Split(',');
        // The search starts at index 1 so a leading minus sign, as in "-5", is not taken as a
        // range separator.
        int dash = goalValues.IndexOf('-', 1);
        // Lists are checked first, so a value that holds both commas and a dash is read as a list.
        if (options.Length > 1) {
            int i = UnityEngine.Random.Range(0, options.Length);
            currentGoalValue = decimal.Parse(options[i].Trim(), CultureInfo.InvariantCulture);
            // Difficulty is the picked index's share of the list: picking 15 from "10,15,20" gives
            // 1/2.
            difficulty = (decimal)i / (options.Length - 1);
        }
        else if (dash > 0) {
            int low = int.Parse(goalValues.Substring(0, dash).Trim(), CultureInfo.InvariantCulture);
            int high = int.Parse(goalValues.Substring(dash + 1).Trim(), CultureInfo.InvariantCulture);
            // Random.Range with ints excludes its upper bound, hence high + 1: "2-3" gives 2 or 3.
            int value = UnityEngine.Random.Range(low, high + 1);
            currentGoalValue = value;
            // This guards the division when both ends are equal, which leaves difficulty at 0.
            if (high > low)
                difficulty = (decimal)(value - low) / (high - low);
        }
        else {
            currentGoalValue = decimal.Parse(goalValues.Trim(), CultureInfo.InvariantCulture);
        }

        // Maps difficulty onto the rewards: with three rewards and difficulty 0.5, index round(0.5
        // × 2) = 1 is chosen. Midpoints round to even, so with two rewards and difficulty 0.5 the
        // first one is chosen. A single value always takes the first reward.
        currentReward = rewards.Length == 0 ? 0 : rewards[(int)Math.Round(difficulty * (rewards.Length - 1))];
    }

    public Dictionary<string, object> getSerializableObject() {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["goal_id"] = identifier;
        data["goal_tier"] = tier;
        data["goal_value"] = currentGoalValue.ToString(CultureInfo.InvariantCulture);
        data["goal_reward"] = currentReward.ToString(CultureInfo.InvariantCulture);
        data["goal_completed"] = completed;
        data["goal_challenge_id"] = challengeId;
        // Copies the parameter map so later changes to parameters do not change the saved data.
        data["goal_parameters"] = new Dictionary<string, object>(parameters);
        return data;
    }

    public void parseSerializableObject(Dictionary<string, object> data) {
        currentGoalValue = decimal.Parse(data["goal_value"].ToString(), CultureInfo.InvariantCulture);
        currentReward = decimal.Parse(data["goal_reward"].ToString(), CultureInfo.InvariantCulture);
        // The cast throws unless goal_completed holds a boxed bool.
        completed = (bool)data["goal_completed"];
        // Unlike a direct cast, Convert accepts the id as any convertible numeric or string value.
        challengeId = Convert.ToInt32(data["goal_challenge_id"]);
        Dictionary<string, object> saved = data["goal_parameters"] as Dictionary<string, object>;
        // A null or non-dictionary value leaves the current parameters as they are; otherwise
        // saved entries overwrite existing ones or add new ones.
        if (saved != null) {
            foreach (KeyValuePair<string, object> pair in saved)
                parameters[pair.Key] = pair.Value;
        }
    }
}
