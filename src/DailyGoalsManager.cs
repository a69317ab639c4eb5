/*
 * Keeps nine daily goals in three groups of three. Each goal is picked by weighted chance from a
 * per-tier pool of goal definitions, its progress is tracked through ChallengeTracker, and a
 * group's summed reward is paid once all three of its goals are done. Once the helper reports the
 * feature available, LoadGoalSet loads the definition and LoadGoals either restores the saved set
 * from PlayerPrefs JSON or calls setUpTasks to roll a new one. Each goal's challenge posts
 * ChallengeTaskComplete on completion, which marks the goal, saves, and tries collectReward for
 * its group. After goalRefreshTimer seconds from timeCreated the set is rolled again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using MiniJSON;

public class DailyGoalsManager : MonoSingletonSelfGenerating<DailyGoalsManager>
{

    #region Constants
    /// <summary>
    /// The whole state is one JSON string stored in PlayerPrefs under this key; the other keys name
    /// entries inside that JSON object.
    /// </summary>
    private const string dg_dailyGoals_data_key = "dg_dailyGoals_data";            // key for persisting everything
    private const string dg_currentgoals_key = "dg_currentgoals";                  // key for actual goals chosen
    private const string dg_firstSetCompleted_key = "dg_firstsetcompleted";        // key for whether or not a daily goals have ever completed
    private const string dg_timecreated_key = "dg_timecreated";                    // key ofr when goals were created
    private const string dg_rewardcollected_key = "dg_rewardcollected";            // key to determine if the reward is already collected for a group
    /// <summary>
    /// The same string is handed to addChallenge as each goal's completion notification and
    /// registered with AddObserver in Init.
    /// </summary>
    private const string CHALLENGE_TASK_COMPLETE = "ChallengeTaskComplete";

    /// <summary>
    /// NUM_OF_TIERS equals NUM_OF_GROUPS times NUM_TIERS_IN_GROUP; a slot's group is its index
    /// divided by NUM_TIERS_IN_GROUP, so slot 5 is in group 1 and slot 6 in group 2.
    /// </summary>
    public const int NUM_OF_TIERS = 9;
    public const int NUM_OF_GROUPS = 3;
    public const int NUM_TIERS_IN_GROUP = 3;

    #endregion

    #region Variables and Properties

    /// <summary>
    /// One pool per slot index 0 to 8; AddGoal puts a definition of tier t into pool t - 1.
    /// </summary>
    private List<GoalInfo>[] goalInfoList;                 // list of goal infos
    /// <summary>
    /// Slot i is drawn from goalInfoList[i], and slots 0-2, 3-5 and 6-8 form groups 0, 1 and 2.
    /// Entries are the pool's own definition objects, so setUp, isAvailable and saved state are
    /// written onto those shared objects.
    /// </summary>
    private GoalInfo[] currentGoals;                       // 9 selected current goals
    /// <summary>
    /// Rebuilt by setUpTasks and LoadGoals as the sum of currentReward over the group's three
    /// slots.
    /// </summary>
    private decimal[] _totalReward = new decimal[3];       // reward per group
    private GoalSet gameGoalSet;
    private DailyGoalHelper dailyGoalHelper;
    /// <summary>
    /// LoadGoals sets this false when nothing is saved. While it is false, getRandomGoalForTier
    /// returns the first available goal flagged firstGoal instead of rolling. It turns true when a
    /// group holding a firstGoal pays out.
    /// </summary>
    private bool firstSetCompleted = true;
    /// <summary>
    /// One flag per group; set right after payout, persisted, and checked by collectReward so a
    /// group pays only once per set.
    /// </summary>
    private bool[] _rewardCollected = new bool[3];
    /// <summary>
    /// Cleared on every new set and by RefreshDailyGoals; read through PendingShowCompleted.
    /// </summary>
    private bool[] _pendingCompleted = new bool[3];        // Used by UI for animations
    /// <summary>
    /// Makes LoadDefinition run once; LoadGoals and setUpTasks do nothing until it is true.
    /// </summary>
    private bool loadedGoalSet = false;
    /// <summary>
    /// Base of the refresh timer; persisted as text and parsed back in LoadGoals. Its default
    /// DateTime.MinValue makes RefreshTasks report an expired set.
    /// </summary>
    private DateTime timeCreated;                          // when the current goals were created

    /// <summary>
    /// While true, getRandomGoalForTier picks from the available candidates by _counter instead of
    /// rolling.
    /// </summary>
    private bool _resetGoalsHack = false;                  // QA hack to always create the same daily goals
    private int _counter = 0;                              // count for qa hack

    // Time till goals refresh on the server in seconds
    public static bool created = false;
    /// <summary>
    /// Lifetime of a set in seconds: 86400 is 24 hours, used by RefreshTasks and remainTime.
    /// </summary>
    private static int goalRefreshTimer = 86400;

    /// <summary>
    /// group must be 0, 1 or 2; other values throw IndexOutOfRangeException, as in the other
    /// per-group accessors.
    /// </summary>
    public decimal TotalReward(int group)
    {
        return _totalReward[group];
    }

    public bool RewardCollected(int group)
    {
        return _rewardCollected[group];
    }

    /// <summary>
    /// The attribute is metadata only; the false start comes from the bool default. Being static,
    /// the flag is shared by every instance and becomes true once a set is built or restored.
    /// </summary>
    [DefaultValue(false)]
    public static bool initialized { get; protected set; }

    public bool isInitialized
    {
        get
        {
            return initialized;
        }
    }

    public bool PendingShowCompleted(int group)
    {
        return _pendingCompleted[group];
    }

    #endregion

    /// <summary>
    /// The static created flag decides whether this object is kept across scene loads and
    /// initialized, or destroyed as a second copy.
    /// </summary>
    void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(gameObject);
            transform.parent = null;
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Stores the game-specific goal set and helper that every later step checks for null, then
    /// subscribes to the OnDataReady notification, whose handler below retries loading.
    /// </summary>
    public void InitDailyGoals(GoalSet gameGoalSet, DailyGoalHelper dailyGoalHelper)
    {
        this.gameGoalSet = gameGoalSet;
        this.dailyGoalHelper = dailyGoalHelper;
        NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
    }

    public void ShowDailyGoalsBanner(GoalInfo goalInfo, int index)
    {
        DailyGoalsUIManager.Instance.ShowToastNotification(goalInfo, index);
    }

    /// <summary>
    /// The helper and goal set are installed first so LoadOnFeatureAvailable passes its null
    /// checks. The pools and currentGoals are allocated before it runs because LoadGoals and
    /// setUpTasks index into them.
    /// </summary>
    private void Init()
    {
        InitDailyGoals(new SlotsGameplayGoalSet(), new SlotsDailyGoalsHelper());

        goalInfoList = new List<GoalInfo>[NUM_OF_TIERS];
        for (int i = 0; i < NUM_OF_TIERS; i++)
        {
            goalInfoList[i] = new List<GoalInfo>();
        }

        currentGoals = new GoalInfo[NUM_OF_TIERS];

        // Wait to load the goal set if the feature is not available
        LoadOnFeatureAvailable();
        NotificationCenter.DefaultCenter.AddObserver(this, CHALLENGE_TASK_COMPLETE);
    }

    /// <summary>
    /// Retries loading, then posts UpdateDailyGoalsButtonState so listeners can refresh.
    /// </summary>
    private void OnDataReady()
    {
        LoadOnFeatureAvailable();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdateDailyGoalsButtonState");
    }

    /// <summary>
    /// Loads at most once per run, since the static initialized flag blocks repeats. If the helper
    /// reports the feature unavailable, loading waits for a later OnDataReady or a call from
    /// remainTime.
    /// </summary>
    private void LoadOnFeatureAvailable()
    {
        if (dailyGoalHelper == null || gameGoalSet == null)
            return;

        if (!initialized && dailyGoalHelper.isDailyGoalsAvailable())
        {
            LoadGoalSet();
            LoadGoals();
        }

    }

    // This function calls LoadDefinition after the feature has been determined to be available
    // Make sure to call this before attempting to load goals whenever feature availability changes
    private void LoadGoalSet()
    {
        if (loadedGoalSet)
            return;
        if (dailyGoalHelper == null)
            return;
        if (gameGoalSet == null)
            return;
        // The goal set's own definition is loaded before any goal is chosen or restored; LoadGoals
        // and setUpTasks return early until this has run.
        gameGoalSet.LoadDefinition();
        loadedGoalSet = true;
    }

    // creates a set of 9 goals (3 groups)
    private void setUpTasks()
    {
        // Can't create daily goals without a goal set
        if (!loadedGoalSet)
            return;
        // Both guards return silently, leaving the previous goals, rewards and initialized flag as
        // they were.
        if (dailyGoalHelper == null)
            return;

        // reset group reward total
        _totalReward[0] = _totalReward[1] = _totalReward[2] = 0;
        // Clearing all three groups means a new set can pay each group again.
        _rewardCollected[0] = _rewardCollected[1] = _rewardCollected[2] = false;
        _pendingCompleted[0] = _pendingCompleted[1] = _pendingCompleted[2] = false;

        // Restarts the countdown that RefreshTasks and remainTime measure from.
        timeCreated = DateTimeCheat.UtcNow; // start timer

        // Slots are filled in order 0 to 8. Later slots still hold the previous set's goals while
        // earlier ones are refilled, so foundDuplicate compares a candidate against both new and
        // old goals in its group.
        for (int i = 0; i < NUM_OF_TIERS; i++)
        {

            // if the goal exists, reset it
            if (currentGoals[i] != null)
            {
                // The old goal's challenge is removed before the slot is replaced.
                ChallengeTracker.Instance.removeChallenge(currentGoals[i].challengeId);
            }

            // A slot whose pool is empty comes back null; it is logged and skipped, adding nothing
            // to its group's reward.
            currentGoals[i] = getRandomGoalForTier(goalInfoList[i], i);
            if (currentGoals[i] == null)
            {
                Debug.LogError("EV: NO DAILY GOAL WAS FOUND FOR TIER " + (i + 1) + "!!!");
                continue;
            }

            currentGoals[i].setUp();

            // Each parameter key is filled from the helper; the SpinOnMachine registration later
            // reads the "machine" entry.
            if (currentGoals[i].parameters != null)
            {
                // get the condition parameter
                foreach (string key in currentGoals[i].ParameterKeys)
                {
                    object parameter = dailyGoalHelper.getParameter(key);
                    currentGoals[i].parameters[key] = parameter;
                }
            }

            // ref passes the array slot itself, so the helper can change or replace the element in
            // currentGoals.
            currentGoals[i].description = dailyGoalHelper.getTaskLocalization(ref currentGoals[i]);
            currentGoals[i].buttonDescription = dailyGoalHelper.getButtonLocalization(ref currentGoals[i]);

            RegisterGoalInChallengeTracker(currentGoals[i]);

            // Example: slot 4 adds its reward to group 4 / 3 = 1.
            _totalReward[i / NUM_TIERS_IN_GROUP] += currentGoals[i].currentReward;
        }

        // Set before SaveGoals and the UI init so both see a ready manager.
        initialized = true;

        // Saving right away lets a restart restore this exact set instead of rolling a new one,
        // until the timer expires.
        SaveGoals();
        DailyGoalsUIManager.Instance.Init(true);
    }

    /// <summary>
    /// Maps the goal identifier to a ChallengeType and stores the returned id on the goal. Count
    /// goals pass currentGoalValue third and 0 fourth; the bet, win, big win, free-spins win and
    /// tournament goals pass 1 third and currentGoalValue fourth. An identifier matching none
    /// leaves challengeId unchanged.
    /// </summary>
    private void RegisterGoalInChallengeTracker(GoalInfo gi)
    {
        if (gi.identifier == "goal_collect_login_bonus")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.CollectLoginBonus, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_spin_num_times")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.Spin, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_spin_num_times_on_machine")
        {
            // Uses the "machine" parameter filled in setUpTasks; the cast requires it to be a
            // string.
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.SpinOnMachine, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, (string)gi.parameters["machine"], true, true);
        }

        if (gi.identifier == "goal_get_num_big_wins")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.GetBigWin, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_bet_above_num")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.BetAboveAmount, CHALLENGE_TASK_COMPLETE, 1, gi.currentGoalValue, string.Empty, true, true);
        }

        if (gi.identifier == "goal_win_above_num")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.WinAboveAmount, CHALLENGE_TASK_COMPLETE, 1, gi.currentGoalValue, string.Empty, true, true);
        }

        if (gi.identifier == "goal_big_win_above_num")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.BigWinAboveAmount, CHALLENGE_TASK_COMPLETE, 1, gi.currentGoalValue, string.Empty, true, true);
        }

        if (gi.identifier == "goal_win_num_free_spins")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.EarnFreeSpins, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_win_above_num_in_free_spins")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.WinAboveAmountInFreeSpins, CHALLENGE_TASK_COMPLETE, 1, gi.currentGoalValue, string.Empty, true, true);
        }

        if (gi.identifier == "goal_earn_num_vip_points")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.EarnVIPPoints, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_place_num_in_tournament")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.PlaceInTournament, CHALLENGE_TASK_COMPLETE, 1, gi.currentGoalValue, string.Empty, true, true);
        }

        if (gi.identifier == "goal_win_num_double_ups")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.WinDoubleUp, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_retry_free_spins_num_times")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.RespinFreeSpins, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_level_up_num_times")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.LevelUp, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_gain_num_vip_levels")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.GainVIPLevel, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_win_jackpot")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.WinJackpot, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_invite_on_facebook")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.InviteFriend, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_subscribe_by_email")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.RecordEmailAdded, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_connect_to_facebook")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.RecordFacebookConnected, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }

        if (gi.identifier == "goal_post_tweet")
        {
            gi.challengeId = ChallengeTracker.Instance.addChallenge(ChallengeType.ShareToTwitter, CHALLENGE_TASK_COMPLETE, gi.currentGoalValue, 0, string.Empty, true, true);
        }
    }

    // serializes current goals
    private void SaveGoals()
    {
        // Builds one JSON object holding the nine goal states, firstSetCompleted, the creation
        // time and the three reward flags, and overwrites the whole stored string each time.
        Dictionary<string, object> serialized_object = new Dictionary<string, object>();
        // save up daily goals
        Dictionary<string, object>[] currentSaveGoals = new Dictionary<string, object>[NUM_OF_TIERS];
        for (int i = 0; i < NUM_OF_TIERS; i++)
        {
            // Every slot is dereferenced, so all nine must be set when this runs.
            currentSaveGoals[i] = currentGoals[i].getSerializableObject();
        }
        serialized_object.Add(dg_currentgoals_key, currentSaveGoals);
        serialized_object.Add(dg_firstSetCompleted_key, firstSetCompleted);
        // Stored as text and read back with DateTime.Parse in LoadGoals.
        serialized_object.Add(dg_timecreated_key, timeCreated.ToString());// set time created
        // One key per group index, matching the keys LoadGoals reads.
        serialized_object.Add("dg_rewardcollected0", _rewardCollected[0]);
        serialized_object.Add("dg_rewardcollected1", _rewardCollected[1]);
        serialized_object.Add("dg_rewardcollected2", _rewardCollected[2]);

        string json = MiniJSON.Json.Serialize(serialized_object);
        // PlayerPrefs.Save writes to storage at once rather than at application quit.
        PlayerPrefs.SetString(dg_dailyGoals_data_key, json);
        PlayerPrefs.Save();
    }

    // deserializes goals
    private void LoadGoals()
    {
        // Wait for the goal set if the feature is not available
        if (!loadedGoalSet)
            return;

        // If we have no data, set it up fresh
        string json = PlayerPrefs.GetString(dg_dailyGoals_data_key, string.Empty);
        // No stored data means a first run: clearing firstSetCompleted makes the first tier
        // choices take firstGoal entries.
        if (json == string.Empty)
        {
            firstSetCompleted = false;
            setUpTasks();
            return;
        }

        // get our object and see if we have what we are looking for
        var raw = Json.Deserialize(json) as Dictionary<string, object>;

        // Stays null if the key is missing or its value is not a JSON array, which leads to a
        // fresh set below.
        List<object> goalsList = null;

        // if it does not contain the keys, we don't have enough information to continue
        if (raw.ContainsKey(dg_timecreated_key))
        {
            timeCreated = DateTime.Parse(raw[dg_timecreated_key].ToString());
        }

        if (raw.ContainsKey(dg_currentgoals_key))
        {
            goalsList = raw[dg_currentgoals_key] as List<object>;
        }

        if (raw.ContainsKey(dg_firstSetCompleted_key))
        {
            // MiniJSON yields JSON booleans as bool, so a direct cast is used.
            firstSetCompleted = (bool)raw[dg_firstSetCompleted_key];
        }
        if (raw.ContainsKey("dg_rewardcollected0"))
        {
            _rewardCollected[0] = (bool)raw["dg_rewardcollected0"];
        }
        if (raw.ContainsKey("dg_rewardcollected1"))
        {
            _rewardCollected[1] = (bool)raw["dg_rewardcollected1"];
        }
        if (raw.ContainsKey("dg_rewardcollected2"))
        {
            _rewardCollected[2] = (bool)raw["dg_rewardcollected2"];
        }

        // see if we need to refresh
        if (RefreshTasks())
        {
            // An expired set is rolled anew even when goals were saved, and the reward flags just
            // read are cleared by setUpTasks. A missing creation time leaves timeCreated at its
            // old value, which at first load is MinValue and counts as expired.
            setUpTasks();
            return;
        }

        // without saved goals, set them up fresh
        if (goalsList == null)
        {
            setUpTasks();
            return;
        }

        // loop through the goals list to set up our tasks
        _totalReward[0] = _totalReward[1] = _totalReward[2] = 0;
        // Each slot is restored by looking up its definition by goal_id and goal_tier, applying
        // the saved state, localizing again and making sure a challenge exists. Any slot that
        // cannot be restored discards the restore and rolls a fresh set.
        for (int i = 0; i < NUM_OF_TIERS; i++)
        {
            if (goalsList[i] == null)
            {
                setUpTasks();
                return;
            }

            Dictionary<string, object> currentGoal = goalsList[i] as Dictionary<string, object>;

            if (currentGoal.ContainsKey("goal_id") && currentGoal.ContainsKey("goal_tier"))
            {
                string id = currentGoal["goal_id"].ToString();
                int tier = int.Parse(currentGoal["goal_tier"].ToString());
                GoalInfo goal = getGoalInfoDefinition(id, tier);
                if (goal != null)
                {
                    goal.parseSerializableObject(currentGoal);
                    // A different challenge already attached to this slot is removed so it stops
                    // being tracked.
                    if (currentGoals[i] != null && currentGoals[i].challengeId != goal.challengeId)
                    {
                        ChallengeTracker.Instance.removeChallenge(currentGoals[i].challengeId);
                    }
                    currentGoals[i] = goal;
                    currentGoals[i].description = dailyGoalHelper.getTaskLocalization(ref currentGoals[i]);
                    currentGoals[i].buttonDescription = dailyGoalHelper.getButtonLocalization(ref currentGoals[i]);

                    // challengeId 0 is treated as never registered; an id the tracker no longer
                    // knows is registered again, and the new id replaces the saved one.
                    if (currentGoals[i].challengeId == 0 || ChallengeTracker.Instance.getChallenge(currentGoals[i].challengeId) == null)
                    {
                        RegisterGoalInChallengeTracker(currentGoals[i]);
                    }

                    // Rewards are summed again from the restored goals because _totalReward is not
                    // saved.
                    _totalReward[i / NUM_TIERS_IN_GROUP] += currentGoals[i].currentReward;
                }
            }
            // Also catches an entry with missing keys or an unknown definition, since the slot is
            // then still null on first load.
            if (currentGoals[i] == null)
            {
                setUpTasks();
                return;
            }
        }
        // Unlike setUpTasks, a restore neither saves nor calls DailyGoalsUIManager.Init.
        initialized = true;
    }

    // checks whether the goals are due for a refresh
    private bool RefreshTasks()
    {
        // Example: created at 10:00 UTC, checked at 10:00:01 the next day gives 86401 seconds,
        // more than 86400, so true; exactly 86400 gives false.
        TimeSpan timePassed = DateTimeCheat.UtcNow - timeCreated;
        if (timePassed.TotalSeconds > goalRefreshTimer)
        {
            return true;
        }
        return false;
    }

    // this is a public function that the DailyGoalsUIManager class calls to send the players to a secondary page for additional functionality
    public void DispatchAction(GoalInfo goal)
    {
        // Without a helper the action is dropped.
        if (dailyGoalHelper == null)
            return;
        dailyGoalHelper.dispatchAction(goal);
    }

    // checks whether the goal is already chosen within the same group
    private bool foundDuplicate(GoalInfo[] tierList, GoalInfo goalInfo, int index)
    {
        List<int> groupOne = new List<int>() { 0, 1, 2 };
        List<int> groupTwo = new List<int>() { 3, 4, 5 };
        List<int> groupThree = new List<int>() { 6, 7, 8 };
        int indexGoalInfo = -1;

        // Scans every slot, not only those already filled in this set.
        for (int i = 0; i < tierList.Length; i++)
        {
            if (tierList[i] == null)
            {
                continue;
            }
            // Only a slot in the same group counts: slots 3 and 5 both give group 1, while 2 and 3
            // give 0 and 1.
            if (tierList[i].identifier == goalInfo.identifier && i / NUM_TIERS_IN_GROUP == index / NUM_TIERS_IN_GROUP)
            {
                indexGoalInfo = i;
                break;
            }
        }

        if (indexGoalInfo == -1)
        {
            return false;
        }

        if ((groupOne.Contains(index) && groupOne.Contains(indexGoalInfo)) ||
            (groupTwo.Contains(index) && groupTwo.Contains(indexGoalInfo)) ||
            (groupThree.Contains(index) && groupThree.Contains(indexGoalInfo)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each definition's isAvailable is set from the helper's conditions and the duplicate check.
    /// While firstSetCompleted is false, the first available firstGoal is returned; a forceTest
    /// goal on an allowed device is returned next. Otherwise one available non-first goal is drawn
    /// by weight, and null comes back only for an empty pool.
    /// </summary>
    private GoalInfo getRandomGoalForTier(List<GoalInfo> tierList, int index)
    {
        if (tierList == null || tierList.Count == 0)
        {
            return null;
        }

        List<GoalInfo> tries = null;

        if (_resetGoalsHack)
            tries = new List<GoalInfo>();

        RandomSet rand = new RandomSet();
        for (int i = 0; i < tierList.Count; i++)
        {
            GoalInfo goalInfo = tierList[i];
            // The flag is written onto the shared definition object, so it reflects the last tier
            // choice that examined it.
            goalInfo.isAvailable = dailyGoalHelper.availableConditions(goalInfo.identifier, goalInfo.conditions) && !foundDuplicate(currentGoals, goalInfo, index);

            // return first firstGoal goal you found available
            if (!firstSetCompleted && goalInfo.firstGoal && goalInfo.isAvailable)
            {
                return goalInfo;
            }

            // If force test, return the goal for the internal device
            if (goalInfo.forceTest && AllowedDevices.CompanyDevice())
            {
                // A forceTest goal is returned even when it is not available and ahead of any
                // later firstGoal in the pool.
                return goalInfo;
            }

            if (goalInfo.isAvailable && !goalInfo.firstGoal)
            {
                // The key added is the pool index, and roll's result is used below as an index
                // into tierList.
                rand.add(i, goalInfo.weight);

                // HACK
                if (_resetGoalsHack)
                    tries.Add(goalInfo);
            }
        }

        if (_resetGoalsHack)
        {
            // Cycles through the candidates: with 3 candidates and _counter 4, tries[1] is
            // returned.
            return tries[_counter % tries.Count];
        }

        int r = rand.roll();
        return tierList[r];
    }

    public void ChallengeTaskComplete(Notification notifications)
    {
        if (!notifications.data.ContainsKey("ChallengeTask"))
        {
            return;
        }

        // The payload under "ChallengeTask" is cast directly to ChallengeTask.
        ChallengeTask challengeTask = (ChallengeTask)notifications.data["ChallengeTask"];

        if (challengeTask == null)
        {
            return;
        }

        int i;
        GoalInfo goal = null;
        int completedGoalIndex = 0;

        // A task whose id matches no current goal is not a daily goal and is ignored below.
        for (i = 0; i < currentGoals.Length; i++)
        {
            if (currentGoals[i] != null && challengeTask.id == currentGoals[i].challengeId)
            {
                goal = currentGoals[i];
                completedGoalIndex = i;
                break;
            }
        }

        if (goal == null)
        {
            return;
        }

        // The goal is marked done and saved before collectReward, which returns unless all three
        // goals of its group are done and unpaid. Here i equals completedGoalIndex.
        goal.completed = true;
        dailyGoalHelper.showDailyGoalWindow(goal, i);

        SaveGoals();

        // Example: completing slot 7 tries the reward of group 7 / 3 = 2.
        collectReward(i / NUM_TIERS_IN_GROUP, completedGoalIndex);
    }

    // this is a public function that the DailyGoalTask class calls to get the current goal info by tier index
    public GoalInfo getCurrentGoalInfo(int tierIndex)
    {
        // Index 9 and above give null.
        if (tierIndex >= NUM_OF_TIERS)
        {
            return null;
        }

        if (currentGoals[tierIndex] == null)
        {
            // A single null slot triggers a reroll of all nine goals, not just this one.
            setUpTasks();
        }

        // The helper receives the slot by ref and may update or replace the goal before it is
        // returned.
        dailyGoalHelper.UpdateGoal(ref currentGoals[tierIndex]);

        return currentGoals[tierIndex];
    }

    // returns the goal info based on id and tier
    private GoalInfo getGoalInfoDefinition(string id, int tier)
    {
        // The first definition matching both identifier and tier wins; it is the pool's own
        // object, so parseSerializableObject writes saved state onto it.
        for (int i = 0; i < NUM_OF_TIERS; i++)
        {
            List<GoalInfo> list = goalInfoList[i];
            foreach (GoalInfo goalInfo in list)
            {
                if (goalInfo.identifier == id && goalInfo.tier == tier)
                {
                    return goalInfo;
                }
            }
        }
        return null;
    }

    // this is a public function that the DailyGoalsUIManager class calls to get the remaining time of all 9 goals
    // returns the remaining time
    public TimeSpan remainTime()
    {
        // Example: created at 08:00, finish time is 08:00 next day; checked at 20:00 this returns
        // 12 hours. Once past, it returns zero and retries loading if nothing is initialized yet.
        DateTime finishTime = timeCreated.AddSeconds(goalRefreshTimer);
        TimeSpan subTime = finishTime.Subtract(DateTimeCheat.UtcNow);

        if (subTime.TotalSeconds < 0)
        {
            if (!initialized)
                OnDataReady();

            return TimeSpan.Zero;
        }
        return subTime;
    }

    // Gets the last completed daily goal group for button images
    // NOTE: There must only be 9 daily goals in total or else this calculation is wrong
    private int GetLastCompletedGroup(int completedGoalIndex)
    {
        // Example: index 5 gives group 1; the clamp keeps the result in 0 to 2, so index 11 gives
        // 3 and then 2.
        int lastCompletedGroup = completedGoalIndex / NUM_TIERS_IN_GROUP;

        lastCompletedGroup = Math.Min(Math.Max(lastCompletedGroup, 0), 2);

        return lastCompletedGroup;
    }

    // this is a public function that the DailyGoalButtonBase class calls to collect reward
    public void collectReward(int group, int completedIndex = 0)
    {
        // Pays only when all three slots of the group are complete and unpaid; completedGoals
        // returns 0 if any slot is null, so an incomplete set never pays.
        if (completedGoals(group) < NUM_TIERS_IN_GROUP || _rewardCollected[group])
            return;

        int lastCompletedGroup = GetLastCompletedGroup(completedIndex);

        // Completing any first goal ends the first-set phase, so later sets roll normally.
        if (currentGoals[group * NUM_TIERS_IN_GROUP].firstGoal ||
            currentGoals[group * NUM_TIERS_IN_GROUP + 1].firstGoal ||
            currentGoals[group * NUM_TIERS_IN_GROUP + 2].firstGoal)
        {
            firstSetCompleted = true;
        }

        // score increment
        if (group == 1)
        {
            // Only group 1 triggers this tracker call.
            ChallengeTracker.Instance.SilverDailyGoalsCompleted();
        }

        // Captured before payout so tracking reports the balance before the reward.
        decimal prevCredits = App.Player.credits;
        decimal totalReward = _totalReward[group];

        dailyGoalHelper.collectReward(_totalReward[group]);
        // Flag and save follow the payout directly, so a repeated call returns at the guard above.
        _rewardCollected[group] = true;

        SaveGoals();

        // Get tracking params
        Dictionary<string, object> @params = new Dictionary<string, object>();
        // Negative balances are reported as 0.
        @params.Add("Previous Balance", Math.Max(0, prevCredits));
        @params.Add("Amount Collected", totalReward);
        @params.Add("timestamp", DateTime.UtcNow.ToString());
        @params.Add("Source", "DailyGoals");
        @params.Add("current_level", App.Player.level);
        // Reports VIP level 1 when no VipHandler instance exists.
        @params.Add("vip_level", DefaultHandler<VipHandler>.Instance != null ? DefaultHandler<VipHandler>.Instance.GetVIPLevel() : 1);
        // The label follows completedIndex's group, not group: 0 bronze, 1 silver, otherwise gold.
        // A call that leaves completedIndex at its default 0 reports bronze.
        @params.Add("Tier", lastCompletedGroup == 0 ? "bronze" :
                    (lastCompletedGroup == 1 ? "silver" : "gold"));

        // Send tracking
        App.Tracker.track("Free Credits", @params);
    }

    // this is a public function that check if the goals are completed
    public int completedGoals(int group)
    {
        int beenCompleted = 0;
        for (int i = 0; i < NUM_TIERS_IN_GROUP; i++)
        {
            // A null slot makes the whole group count 0, not a partial count.
            if (currentGoals[group * NUM_TIERS_IN_GROUP + i] == null)
            {
                // Something went wrong with our goals setup
                return 0;
            }
            if (currentGoals[group * NUM_TIERS_IN_GROUP + i].completed)
            {
                beenCompleted++;
            }
        }
        return beenCompleted;
    }

    public void AddGoal(GoalInfo goal)
    {
        // tier is 1-based: tier 1 goes to pool 0 and tier 9 to pool 8; other tiers are dropped
        // silently, and duplicates are not checked.
        int index = goal.tier - 1;
        if (index < 0 || index >= NUM_OF_TIERS)
        {
            return;
        }
        goalInfoList[index].Add(goal);
    }

    #region Postions

    /// <summary>
    /// Works only after initialization. It rerolls only an expired set but always clears the
    /// pending flags.
    /// </summary>
    public void RefreshDailyGoals()
    {
        if (!initialized)
            return;
        if (RefreshTasks())
        {
            setUpTasks();
        }

        // clear any pending notifications
        _pendingCompleted[0] = _pendingCompleted[1] = _pendingCompleted[2] = false;
    }
    

    #endregion Postions

    #region QA Helpers

    /// <summary>
    /// The hack flag is set before setUpTasks so the choice is deterministic, then _counter
    /// advances so the next call picks the next candidate. If not initialized, it returns with the
    /// flag left true, so the next setUpTasks also uses the hack.
    /// </summary>
    public void QAHACKNextGoals()
    {
        _resetGoalsHack = true;
        if (!initialized)
            return;
        setUpTasks();
        _counter++;
        _resetGoalsHack = false;
    }

    /// <summary>
    /// Forces a new set at once regardless of the timer, which restarts from now.
    /// </summary>
    public void QAHACKNewDay()
    {
        _resetGoalsHack = false;
        if (!initialized)
            return;
        setUpTasks();
    }

    /// <summary>
    /// Candidates are the challenge ids of unfinished goals whose tracker task exists and is not
    /// complete, each with weight 1; one is completed at random.
    /// </summary>
    public void QAHACKCompleteARandomGoal()
    {
        RandomSet rand = new RandomSet();
        foreach (GoalInfo gi in currentGoals)
        {
            if (gi == null)
                continue;
            if (gi.completed)
                continue;
            ChallengeTask ct = ChallengeTracker.Instance.getChallenge(gi.challengeId);
            if (ct == null || ct.isComplete())
                continue;
            rand.add(gi.challengeId, 1);
        }

        if (rand.count() <= 0)
            return;
        ChallengeTracker.Instance.debugMakeComplete(rand.roll());
    }

    /// <summary>
    /// Completes up to three eligible goals in slot order; these can span groups, for example slots
    /// 2, 3 and 4 when slots 0 and 1 are already done.
    /// </summary>
    public void QAHACKCompleteATier()
    {
        int count = 0;
        foreach (GoalInfo gi in currentGoals)
        {
            if (gi == null)
                continue;
            if (gi.completed)
                continue;
            ChallengeTask ct = ChallengeTracker.Instance.getChallenge(gi.challengeId);
            if (ct == null || ct.isComplete())
                continue;
            ChallengeTracker.Instance.debugMakeComplete(gi.challengeId);
            count++;

            if (count > 2)
                break;
        }
    }

    #endregion QA Helpers
}
