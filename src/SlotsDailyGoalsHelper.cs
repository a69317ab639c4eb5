/*
 * Slots-specific DailyGoalHelper. It gates availability on FeatureLocker and supplies machine
 * parameters for goals. It builds task and button text by passing each goal identifier to
 * Localization.Localize with English fallbacks from three dictionaries, where {0} takes the goal
 * value and {1} the machine display name. dispatchAction turns a goal into its in-game action, and
 * rewards are paid as player credits.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class SlotsDailyGoalsHelper : DailyGoalHelper
{
    /// <summary>
    /// English fallback templates keyed by goal identifier; {0} is the goal value, {1} the machine
    /// name, and "#currency" is left untouched by the shown code.
    /// </summary>
    private Dictionary<string, string> _defaultDescriptions;
    /// <summary>
    /// Fallback button text; its keys match those of _buttonLocalizeKeys.
    /// </summary>
    private Dictionary<string, string> _defaultButtonDescriptions = new Dictionary<string, string>
    {
        {"goal_spin_num_times_on_machine","Spin {0} times on {1}"},
        {"goal_subscribe_by_email","Setup Email"},
        {"goal_connect_to_facebook","Facebook"},
        {"goal_invite_on_facebook","Facebook"},
        {"goal_post_tweet","Tweet"},
        {"goal_gain_num_vip_levels","Store"},
        {"goal_earn_num_vip_points","Store"}
    };
    /// <summary>
    /// Localization key per identifier for button text; an identifier missing here yields an empty
    /// key.
    /// </summary>
    private Dictionary<string, string> _buttonLocalizeKeys = new Dictionary<string, string>
    {
        {"goal_spin_num_times_on_machine","spin_times_on_machine"},
        {"goal_subscribe_by_email","setup_email"},
        {"goal_connect_to_facebook","facebook"},
        {"goal_invite_on_facebook","facebook"},
        {"goal_post_tweet","tweet"},
        {"goal_gain_num_vip_levels","store"},
        {"goal_earn_num_vip_points","store"}
    };
    private DailyGoalsBannerPopup dailyGoalsBannerPopup;

    public SlotsDailyGoalsHelper()
    {
        _defaultDescriptions = new Dictionary<string, string>
        {
            {"goal_collect_login_bonus","Collect Bonus #currency"},
            {"goal_spin_num_times","Spin {0} times"},
            {"goal_spin_num_times_on_machine","Spin {0} times on {1}"},
            {"goal_get_num_big_wins","Get {0} Big Wins"},
            {"goal_bet_above_num","Bet above {0} #currency"},
            {"goal_win_above_num","Win above {0} #currency in one spin"},
            {"goal_big_win_above_num","Get a Big Win above {0} #currency"},
            {"goal_win_num_free_spins","Win {0} Free Spins"},
            {"goal_win_above_num_in_free_spins","Win above {0} in Free Spins"},
            {"goal_earn_num_vip_points","Earn {0} VIP Points"},
            {"goal_place_num_in_tournament","Place {0} in a Tournament"},
            {"goal_win_num_double_ups","Win {0} Double Ups"},
            {"goal_retry_free_spins_num_times","Respin your Free Spins {0} times"},
            {"goal_level_up_num_times","Level Up {0} times"},
            {"goal_gain_num_vip_levels","Gain {0} VIP Levels"},
            {"goal_win_jackpot","Win the Jackpot"},
            {"goal_subscribe_by_email","Add your Email"},
            {"goal_connect_to_facebook","Connect to Facebook"},
            {"goal_invite_on_facebook","Invite friends on Facebook"},
            {"goal_post_tweet","Post a Tweet"}
        };
    }

    public override bool isDailyGoalsAvailable()
    {
        return FeatureLocker.IsFeatureUnlocked("DAILYGOALS", 8);
    }

    /// <summary>
    /// "machine" yields a random available machine, "machine_first_locked" the first machine whose
    /// unlockLevel is 7, and any other name null.
    /// </summary>
    public override object getParameter(string parameter)
    {
        if (parameter == "machine")
        {
            return getRandomMachine();
        }
        if (parameter == "machine_first_locked")
        {
            return getFirstLockedMachine();
        }
        return null;
    }

    /// <summary>
    /// A non-empty machine parameter wins over the localized key, and "machine" is checked before
    /// "machine_first_locked". An identifier in neither dictionary passes empty strings for both
    /// key and default.
    /// </summary>
    public override string getButtonLocalization(ref GoalInfo goal)
    {
        string defaultName = getGoalsButtonDefaultString(goal);
        string keyName = getGoalsButtonLocalizeKey(goal);
        if (goal.parameters.ContainsKey("machine") || goal.parameters.ContainsKey("machine_first_locked"))
        {
            string machineName = goal.parameters.ContainsKey("machine") ? ((string)goal.parameters["machine"]) : ((string)goal.parameters["machine_first_locked"]);
            if (!string.IsNullOrEmpty(machineName))
            {
                return getMachineDisplayName(machineName);
            }
        }
        return Localization.Localize(keyName, defaultName);
    }

    public override string getTaskLocalization(ref GoalInfo goal)
    {
        // Only an exactly empty string triggers the dictionary lookup; any other value on the goal
        // is used as the fallback.
        string defaultDescription = (goal.defaultDescription == string.Empty) ? getGoalsDefaultString(goal) : goal.defaultDescription;
        if (goal.identifier == "goal_spin_num_times_on_machine")
        {
            string machineName = string.Empty;
            if (goal.parameters.ContainsKey("machine"))
            {
                machineName = (string)goal.parameters["machine"];
            }
            else if (goal.parameters.ContainsKey("machine_first_locked"))
            {
                machineName = (string)goal.parameters["machine_first_locked"];
            }
            // For example, a value of 50 and a machine whose display name is "Big Reels" fills the
            // fallback as "Spin 50 times on Big Reels".
            return string.Format(Localization.Localize(goal.identifier, defaultDescription), goal.currentGoalValue.ToString(Game.numberFormatInt), getMachineDisplayName(machineName));
        }
        if (goal.identifier == "goal_place_num_in_tournament")
        {
            string ordinalSuffix = "th ";
            // The suffix follows the last digit of the integer value, with 11, 12 and 13 kept as
            // "th". So 2 gives "2nd ", 21 gives "21st " and 12 gives "12th ".
            switch (((int)goal.currentGoalValue) % 10)
            {
                case 1:
                    if (goal.currentGoalValue != 11M)
                    {
                        ordinalSuffix = "st ";
                    }
                    break;

                case 2:
                    if (goal.currentGoalValue != 12M)
                    {
                        ordinalSuffix = "nd ";
                    }
                    break;

                case 3:
                    if (goal.currentGoalValue != 13M)
                    {
                        ordinalSuffix = "rd ";
                    }
                    break;
            }
            // First place gets no "or better", since no rank is above it. 1 yields "1st " and 3
            // yields "3rd or better".
            string orBetter = (goal.currentGoalValue == 1M) ? string.Empty : Localization.Localize("or_better_lower", "or better");
            string place = string.Format("{0}{1}{2}", goal.currentGoalValue.ToString(Game.numberFormatInt), ordinalSuffix, orBetter);
            return string.Format(Localization.Localize(goal.identifier, defaultDescription), place);
        }
        // Count goals put only the formatted goal value into {0}.
        if ((((goal.identifier == "goal_spin_num_times") || (goal.identifier == "goal_get_num_big_wins")) || ((goal.identifier == "goal_win_num_free_spins") || (goal.identifier == "goal_win_num_double_ups"))) || ((goal.identifier == "goal_level_up_num_times") || (goal.identifier == "goal_earn_num_vip_points") || (goal.identifier == "goal_gain_num_vip_levels") || (goal.identifier == "goal_retry_free_spins_num_times")))
        {
            return string.Format(Localization.Localize(goal.identifier, defaultDescription), goal.currentGoalValue.ToString(Game.numberFormatInt));
        }
        if (((goal.identifier == "goal_win_above_num") || (goal.identifier == "goal_win_above_num_in_free_spins")) || ((goal.identifier == "goal_big_win_above_num") || (goal.identifier == "goal_bet_above_num")))
        {
            // Amount goals switch to the metric currency form when Game.useMetricDisplay is set
            // and use the integer format otherwise.
            if (Game.useMetricDisplay)
            {
                return string.Format(Localization.Localize(goal.identifier, defaultDescription), MetricSystem.ConvertCurrencyToMetric(goal.currentGoalValue, 2, 0, 1, 3));
            }
            return string.Format(Localization.Localize(goal.identifier, defaultDescription), goal.currentGoalValue.ToString(Game.numberFormatInt));
        }
        // Both Facebook goals pick their text from FacebookPlugin.AvailableTask, not from the
        // identifier. Any task other than invite or login shows the loading text.
        if ((goal.identifier == "goal_connect_to_facebook") || (goal.identifier == "goal_invite_on_facebook"))
        {
            if (FacebookPlugin.AvailableTask == "task_invite")
            {
                return Localization.Localize("goal_facebook_invite", defaultDescription);
            }
            if (FacebookPlugin.AvailableTask == "task_login")
            {
                return Localization.Localize("goal_facebook_connect", defaultDescription);
            }
            return Localization.Localize("goal_facebook_loading", defaultDescription);
        }
        // Goals without parameters, such as the login bonus, jackpot, email and tweet, use their
        // fixed text.
        return Localization.Localize(goal.identifier, defaultDescription);
    }

    /// <summary>
    /// A null goal does nothing. Machine goals go through MachineStateManager once its machines
    /// exist, and otherwise load the level directly. All other goals go to the string overload.
    /// </summary>
    public override void dispatchAction(GoalInfo goal)
    {
        if (goal != null)
        {
            if (goal.identifier == "goal_spin_num_times_on_machine")
            {
                string machineName = string.Empty;
                if (goal.parameters.ContainsKey("machine"))
                {
                    machineName = (string)goal.parameters["machine"];
                }
                else if (goal.parameters.ContainsKey("machine_first_locked"))
                {
                    machineName = (string)goal.parameters["machine_first_locked"];
                }
                if ((MonoSingleton<MachineStateManager>.Instance != null) && MonoSingleton<MachineStateManager>.Instance.MachinesCreated)
                {
                    MonoSingleton<MachineStateManager>.Instance.HandleUnlockedMachineClicked(machineName);
                }
                else
                {
                    // The direct path needs a LevelManager in the scene; without one it only logs
                    // an error.
                    LevelManager manager = (LevelManager)UnityEngine.Object.FindObjectOfType(typeof(LevelManager));
                    if (manager == null)
                    {
                        Debug.LogError("Cannot switch machines when starting the game scene in editor, start from the main menu first");
                    }
                    else
                    {
                        MonoSingletonSelfGenerating<SlotsEngine>.Instance.AddOverlay();
                        // The load waits 1.5 seconds, while the overlay is shown and the spin
                        // controls are hidden, before the level switches.
                        manager.loadLevelDelay = 1.5f;
                        manager.SetCurrentLevel(machineName, true);
                        manager.StartTransitionToLevel();
                        MonoSingleton<GameControlUI>.Instance.HideSpinControls();
                        NotificationCenter.DefaultCenter.PostNotification(null, "OnLevelLoadingSoon");
                    }
                }
            }
            else
            {
                dispatchAction(goal.identifier);
            }
        }
    }

    /// <summary>
    /// Handles tweet, SMS invite, both VIP goals (store), email and both Facebook goals; any other
    /// identifier does nothing. "goal_sms_invite" has no entry in the description dictionaries.
    /// </summary>
    public override void dispatchAction(string goalId)
    {
        if (goalId == "goal_post_tweet")
        {
            string postMessage = App.Config.twitterViralText + " " + App.Config.recommenderUrl;
            string shareImagePath = SlotsGameplayGoalSet.TwitterPathToImage;
            pririto.plugins.IntentPlugin.showIntent(pririto.plugins.IntentPlugin.Network.TWITTER, postMessage, shareImagePath, null);
            MonoSingletonSelfGenerating<ChallengeTracker>.Instance.SharedToTwitter();
        }
        else if (goalId == "goal_sms_invite")
        {
            pririto.plugins.ContactsPlugin.SelectContacts(true, 0, 0, "Chips", string.Empty, App.Config.smsViralText + " " + App.Config.recommenderUrl, App.Config.emailSubjectViralText, App.Config.emailBodyViralText + " " + App.Config.recommenderUrl);
        }
        else if ((goalId == "goal_earn_num_vip_points") || (goalId == "goal_gain_num_vip_levels"))
        {
            StoreController.GetInstance().ShowBuyWindow(Consumable.credits, "none");
            App.Tracker.track(Events.BUY_BUTTON);
        }
        else if (goalId == "goal_subscribe_by_email")
        {
            // The window queue is cleared and the current window disabled before the email popup
            // is enabled.
            OtherWindowsManager.Instance.ClearQueueAndDisableCurrentWindow();
            ConnectionlessPopupManager.EnableWindow<EmailCollectionPopUp>(ConnectionlessPopupManager.WindowMask.DailyBonus, true);
        }
        else if ((goalId == "goal_connect_to_facebook") || (goalId == "goal_invite_on_facebook"))
        {
            FacebookPlugin.PerformTask();
        }
    }

    public override void UpdateGoal(ref GoalInfo goal)
    {
        string defaultDescription = (goal.defaultDescription == string.Empty) ? getGoalsDefaultString(goal) : goal.defaultDescription;
        if (((goal.identifier == "goal_invite_on_facebook") || (goal.identifier == "goal_connect_to_facebook")) && !goal.completed)
        {
            if (FacebookPlugin.AvailableTask == "task_invite")
            {
                goal.description = Localization.Localize("goal_facebook_invite", defaultDescription);
            }
            else if (FacebookPlugin.AvailableTask == "task_login")
            {
                goal.description = Localization.Localize("goal_facebook_connect", defaultDescription);
            }
            else
            {
                goal.description = Localization.Localize("goal_facebook_loading", defaultDescription);
            }
        }
        // Every goal, completed or not, ends up with the description returned by
        // getTaskLocalization.
        goal.description = getTaskLocalization(ref goal);
    }

    public override void showDailyGoalWindow(GoalInfo goalInfo, int index)
    {
        MonoSingletonSelfGenerating<DailyGoalsManager>.Instance.ShowDailyGoalsBanner(goalInfo, index);
    }

    public override void collectReward(decimal reward)
    {
        // Rewards are paid straight to the player as credits through PlayerScore.
        PlayerScore.Instance.AddCredits(reward, 0f, false, true);
    }

    /// <summary>
    /// Unknown identifiers get an empty string, so Localize has no fallback text for them.
    /// </summary>
    public override string getGoalsDefaultString(GoalInfo goalInfo)
    {
        if (_defaultDescriptions.ContainsKey(goalInfo.identifier))
        {
            return _defaultDescriptions[goalInfo.identifier];
        }
        return string.Empty;
    }

    public override string getGoalsButtonDefaultString(GoalInfo goalInfo)
    {
        if (_defaultButtonDescriptions.ContainsKey(goalInfo.identifier))
        {
            return _defaultButtonDescriptions[goalInfo.identifier];
        }
        return string.Empty;
    }

    public string getGoalsButtonLocalizeKey(GoalInfo goalInfo)
    {
        if (_buttonLocalizeKeys.ContainsKey(goalInfo.identifier))
        {
            return _buttonLocalizeKeys[goalInfo.identifier];
        }
        return string.Empty;
    }

    /// <summary>
    /// Picks uniformly among levels that are available right now; Random.Range with int bounds
    /// excludes the upper bound, so every index is valid once at least one level qualifies.
    /// </summary>
    private string getRandomMachine()
    {
        List<LevelDefinition> allUnlockedOrPremiumFreeDayLevels = new List<LevelDefinition>();
        foreach (LevelDefinition def in LevelManager.Instance.levels)
        {
            if (def.IsAvailableRightNow)
            {
                allUnlockedOrPremiumFreeDayLevels.Add(def);
            }
        }
        int index = UnityEngine.Random.Range(0, allUnlockedOrPremiumFreeDayLevels.Count);
        return allUnlockedOrPremiumFreeDayLevels[index].levelName;
    }

    /// <summary>
    /// Returns the first level, in LevelManager order, whose unlockLevel equals 7, or an empty
    /// string when none does.
    /// </summary>
    private string getFirstLockedMachine()
    {
        foreach (LevelDefinition def in LevelManager.Instance.levels)
        {
            if (def.unlockLevel == 7)
            {
                return def.levelName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the level definition's display name and falls back to splitting the identifier when
    /// that name is empty.
    /// </summary>
    private static string getMachineDisplayName(string machineName)
    {
        string displayName = LevelManager.getLevelDefinition(machineName).displayName;
        if (string.IsNullOrEmpty(displayName))
        {
            return defaultMachineName(machineName);
        }
        return displayName;
    }

    private static string defaultMachineName(string key)
    {
        // Puts a space before every capital that follows a word character, so "LuckyLadyGold"
        // becomes "Lucky Lady Gold" and "ABC" becomes "A B C".
        return Regex.Replace(key, @"(\B[A-Z])", " $1");
    }
}
