/*
 * Tests the daily goals: nine goals in three groups of three, drawn once the player reaches the
 * unlock level, saved across a restart and redrawn on a new day. The tests also cover the banner
 * and the window that pay a finished group, the actions a goal button dispatches, and the QA
 * actions. Scene builds every object the managers look up, including inactive prefabs registered
 * with Resources. Because the goal managers and DateTimeCheat keep state in statics, Scene and
 * Restart reset that state, and tests that move the day set it back to 0 at the end.
 */
using System;
using System.Linq;
using System.Reflection;
using pririto.plugins;
using UnityEngine;
using Xunit;
using static ScenePart;
using static SlotsGameplayGoalSet;
using Object = UnityEngine.Object;

public class DailyGoalsTests {

    /// <summary>
    /// Looks up public and non-public instance fields alike, because the scene links many private
    /// serialized fields. A name that doesn't match a field gives null, so Get and Set then throw.
    /// </summary>
    static FieldInfo FieldOf(object target, string name) {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
    }

    static T Get<T>(object target, string name) { return (T)FieldOf(target, name).GetValue(target); }

    static void Set(object target, string name, object value) { FieldOf(target, name).SetValue(target, value); }

    // A child with a T, linked to the owner's field as a scene links it.
    static T Add<T>(Component owner, string field) where T : Component {
        // ScenePart.Child makes the child object. With a null field the part is added but not
        // linked to any field.
        T part = Child(owner.gameObject, field).AddComponent<T>();
        if (field != null) Set(owner, field, part);
        return part;
    }

    /// <summary>
    /// Registers an inactive object under the name, so Resources loads by that name find it, kept
    /// inactive as a stored prefab is.
    /// </summary>
    static T Prefab<T>(string name) where T : Component {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        Resources.Register(name, go);
        return go.AddComponent<T>();
    }

    // Machines, the engine, the credits and the goals' prefabs.
    internal static void Scene(int level = 10) {
        // Days is set to 0 so the goals are drawn on the reference day. The credits start at 1000,
        // which the payout tests add to.
        Host.Reset();
        ResetStatics();
        DateTimeCheat.Days = 0;
        App.Player.level = level;
        App.Player.credits = 1000m;
        LevelManager levels = new GameObject("LevelManager").AddComponent<LevelManager>();
        // The unlock levels 1, 5 and 50 let a level-10 player play LuckyStars and ReelsOne, but
        // not Birthday.
        levels.levels = new[] { Level("LuckyStars", 1), Level("ReelsOne", 5), Level("Birthday", 50) };
        new GameObject("SlotsEngine").AddComponent<SlotsEngine>().overlay = new GameObject("Overlay");
        PlayerScore score = new GameObject("PlayerStats").AddComponent<PlayerScore>();
        Add<UILabel>(score, "creditsLabel");
        Add<UILabel>(score, "levelLabel");
        CurrencyStatView statView = Add<CurrencyStatView>(score, null);
        statView.gameObject.tag = "PlayerCreditsStatView";
        statView.spritePosition = statView.transform;

        DailyGoalsBannerPopup banner = Prefab<DailyGoalsBannerPopup>("prefabs/MonolithWindows/DailyGoalsBannerPopup");
        foreach (string label in new[] { "indexLabel", "descriptionLabel", "completeTierDescLabel" })
            Add<UILabel>(banner, label);
        foreach (string part in new[] { "tickObj", "uncompleteTierUI", "completeTierUI", "rewardGroup", "allTiersCompleteUI", "allTiersCompleteTick" })
            Set(banner, part, Child(banner.gameObject, part));
        Add<UISprite>(banner, "tierIcon");
        Add<UILabel>(Add<NiceButton>(banner, "button"), "label");
        Add<UISprite>(banner, "buttonBG");
        Add<TickUpLabel>(banner, "completeTierRewardLabel").gameObject.AddComponent<UILabel>();
        Add<ParticleSystem>(banner, "rewardCoinParticles");
        Add<TweenPosition>(banner, "tweenings");
        Add<WorldToScreenSpaceAnchor>(banner, "worldToScreenSpaceAnchor");

        DailyGoalsWindow window = Prefab<DailyGoalsPopup>("DailyGoalsPopup").gameObject.AddComponent<DailyGoalsWindow>();
        foreach (string label in new[] { "collectButtonLabel", "collectButtonLabelAmount", "timerLabel" })
            Add<UILabel>(window, label);
        Add<UIButton>(window, "collectButton");
        Add<ParticleSystem>(window, "coinSystem");
        Add<ParticleSystem>(window, "flashSparkle");
        window.goalCheckedOffSound = new AudioClip();
        window.goalColllectedSound = new AudioClip();
        Add<StatViewReplicator>(window, "statView").StatViewDuplicateParent = Child(window.gameObject, "Stats");
        // One frame lets the objects created here start up. At level 10 this is also when the
        // goals are drawn.
        Host.RunFrame(0.1f);
    }

    static LevelDefinition Level(string name, int unlockLevel) {
        LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
        level.levelName = level.name = name;
        level.unlockLevel = unlockLevel;
        return level;
    }

    static void Run(float seconds) {
        // Each pass is one frame of 0.1 s, so Run(2) plays 20 frames.
        for (int i = 0; i < seconds * 10; i++) Host.RunFrame(0.1f);
    }

    /// <summary>
    /// Reads the manager's private goal array. This works only while DailyGoalsManager.Instance
    /// exists.
    /// </summary>
    internal static GoalInfo[] Goals() { return Get<GoalInfo[]>(DailyGoalsManager.Instance, "currentGoals"); }

    static int[] Ids() { return Goals().Select(g => g.challengeId).ToArray(); }

    static int Completed() { return Goals().Count(g => g.completed); }

    static DailyGoalsWindow OpenWindow() {
        ConnectionlessPopupManager.EnableWindow<DailyGoalsPopup>(PopupWindowLoader.PopupWindow.DAILYGOALS, true);
        return Object.FindObjectOfType<DailyGoalsWindow>();
    }

    // An app restart: the managers go, and with them the statics they had set.
    static void Restart() {
        Object.DestroyImmediate(DailyGoalsUIManager.Instance.gameObject);
        Object.DestroyImmediate(ChallengeTracker.Instance.gameObject);
        Object.DestroyImmediate(DailyGoalsManager.Instance.gameObject);
        ResetStatics();
    }

    static void ResetStatics() {
        // Clears the static initialized property through reflection, so the next manager draws or
        // loads the goals again instead of treating them as already set up.
        typeof(DailyGoalsManager).GetProperty("initialized").SetValue(null, false);
    }

    static ChallengeTask Challenge(int id) { return ChallengeTracker.Instance.getChallenge(id); }

    static int NewChallenge(ChallengeType type) {
        return ChallengeTracker.Instance.addChallenge(type, "ChallengeTaskComplete", 1, 0, string.Empty, true, true);
    }

    static string[] Drawn() {
        // Joins the fields of each goal into one string, so two draws can be compared as whole
        // sets.
        return Goals().Select(g => g.identifier + g.currentGoalValue + g.currentReward + g.challengeId + g.description + g.completed).ToArray();
    }

    [Fact]
    public void NineGoalsAreDrawnOnceUnlockedSavedAndLoadedAgainOnTheNextStart() {
        Scene(7);
        // Level 7 is below the unlock level, so nothing is drawn until the level is raised to 10
        // and OnDataReady is posted.
        Assert.False(DailyGoalsManager.Instance.isInitialized);
        App.Player.level = 10;
        NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
        GoalInfo[] goals = Goals();
        for (int i = 0; i < 9; i++) {
            Assert.Equal(i + 1, goals[i].tier);
            Assert.True(goals[i].currentReward > 0 && goals[i].description.Length > 0);
            // A goal's target is the larger of its challenge's goalCount and amount.
            Assert.Equal(goals[i].currentGoalValue, Math.Max(Challenge(goals[i].challengeId).goalCount, Challenge(goals[i].challengeId).amount));
            if (goals[i].ParameterKeys.Contains("machine"))
                Assert.Contains((string)goals[i].parameters["machine"], new[] { "LuckyStars", "ReelsOne" });
        }
        // TotalReward(1) is the second group, so it sums the rewards of goals four to six.
        Assert.Equal(goals.Skip(3).Take(3).Sum(g => g.currentReward), DailyGoalsManager.Instance.TotalReward(1));
        // The trailing "3" is the tournament place, and it comes out as "3rd" in the text.
        GoalInfo place = new GoalInfo(GOAL_PLACE_NUM_IN_TOURNAMENT, 4, 20, 0m, new decimal[] { 1 }, "3");
        place.setUp();
        Assert.Equal("Place 3rd or better in a Tournament", new SlotsDailyGoalsHelper().getTaskLocalization(ref place));
        GoalInfo sms = new GoalInfo(GOAL_SMS_INVITE, 2, 10, 0m, new decimal[] { 1 }, "1");
        // For an SMS invite goal, UpdateGoal leaves the goal's identifier as its description.
        new SlotsDailyGoalsHelper().UpdateGoal(ref sms);
        Assert.Equal(GOAL_SMS_INVITE, sms.description);
        // Completing one challenge before the restart checks that completion survives the restart
        // along with the draw.
        ChallengeTracker.Instance.debugMakeComplete(goals[4].challengeId);
        string[] drawn = Drawn();

        Restart();
        Assert.Equal(drawn, Drawn());
        Assert.True(Challenge(Goals()[4].challengeId).isComplete());
    }

    [Fact]
    public void ADayLaterANewSetIsDrawn() {
        Scene();
        int[] first = Ids();
        // Just over a day later, opening the window replaces all nine goals and removes the old
        // challenges from the tracker.
        DateTimeCheat.Days = 1.01;
        OpenWindow();
        int[] second = Ids();
        Assert.Empty(first.Intersect(second));
        Assert.All(first, id => Assert.Null(Challenge(id)));

        // A restart on a later day also draws a fresh set, this time when the managers start up.
        DateTimeCheat.Days = 2.02;
        Restart();
        Assert.Empty(second.Intersect(Ids()));
        DateTimeCheat.Days = 0;
    }

    [Fact]
    public void NoGoalRepeatsInsideAGroupOfThree() {
        Scene();
        // Two hundred forced new days give the draw many chances to repeat an identifier inside a
        // group.
        for (int day = 0; day < 200; day++) {
            DailyGoalsManager.Instance.QAHACKNewDay();
            for (int group = 0; group < 3; group++)
                Assert.Equal(3, Goals().Skip(group * 3).Take(3).Select(g => g.identifier).Distinct().Count());
        }
    }

    [Fact]
    public void ACompletedGoalShowsOnTheBannerAndItsTierIsPaidOnce() {
        Scene();
        DailyGoalsManager manager = DailyGoalsManager.Instance;
        // Days are skipped until the first goal is collecting the login bonus, so the posted
        // notification completes exactly that goal.
        while (Goals()[0].identifier != GOAL_COLLECT_LOGIN_BONUS)
            manager.QAHACKNewDay();
        NotificationCenter.DefaultCenter.PostNotification(null, "OnBonusCollected");

        DailyGoalsBannerPopup banner = Object.FindObjectOfType<DailyGoalsBannerPopup>();
        Assert.Equal("1.", Get<UILabel>(banner, "indexLabel").text);
        Assert.Equal("Collect Bonus #currency", Get<UILabel>(banner, "descriptionLabel").text);
        // A single finished goal pays nothing; the credits stay at 1000 until its whole group is
        // done.
        Assert.Equal(1000m, App.Player.credits);

        ChallengeTracker.Instance.debugMakeComplete(Goals()[1].challengeId);
        ChallengeTracker.Instance.debugMakeComplete(Goals()[2].challengeId);
        decimal tier = manager.TotalReward(0);
        // Waits up to 300 frames (30 s) for the banner to switch to its tier-complete view after
        // goals two and three finish the first group.
        for (int i = 0; i < 300 && !Get<GameObject>(banner, "completeTierUI").activeSelf; i++)
            Host.RunFrame(0.1f);
        Assert.Equal("BRONZE TIER COMPLETED", Get<UILabel>(banner, "completeTierDescLabel").text);
        UILabel reward = Get<TickUpLabel>(banner, "completeTierRewardLabel").GetComponent<UILabel>();
        // The reward label starts at the tier's total and ticks down to "0" over the next three
        // seconds, while the credits rise by that total.
        Assert.Equal(tier.ToString("##,##"), reward.text);
        Run(3);
        Assert.Equal("0", reward.text);
        Assert.Equal(1000m + tier, App.Player.credits);
        Assert.Equal((1000m + tier).ToString("#,##0"), PlayerScore.Instance.creditsLabel.text);
    }

    [Fact]
    public void TheWindowShowsTheTimerAndCollectsTheFirstTier() {
        Scene();
        decimal tier = DailyGoalsManager.Instance.TotalReward(0);
        // Sets the clock 3909.5 seconds before the end of the day, which is 1:05:09.5, and the
        // timer label shows 1:05:09.
        DateTimeCheat.Days = (86400 - 3909.5) / 86400;
        DailyGoalsWindow window = OpenWindow();
        Assert.Equal("continue", window.collectButtonLabel.text);
        Assert.Equal(tier.ToString("#,##0"), window.collectButtonLabelAmount.text);
        Run(2);
        Assert.Equal("1:05:09", window.timerLabel.text);

        // A completed tier makes collectReward pay. The label turns to "collected" and the button
        // is disabled at once, and the amount ticks to "0" within 1.1 s.
        DailyGoalsManager.Instance.QAHACKCompleteATier();
        window.gameObject.SendMessage("collectReward");
        Assert.Equal("collected", window.collectButtonLabel.text);
        Assert.False(window.collectButton.isEnabled);
        Run(1.1f);
        Assert.Equal("0", window.collectButtonLabelAmount.text);
        Run(2);
        // Both sounds have played by the time the window closes itself and the credits rise by the
        // tier's reward.
        Assert.Contains(window.goalColllectedSound, SoundManager.played);
        Assert.Contains(window.goalCheckedOffSound, SoundManager.played);
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(1000m + tier, App.Player.credits);

        // Reopening the window keeps the "collected" state, so the same tier can't be paid twice.
        OpenWindow();
        Assert.Equal("collected", window.collectButtonLabel.text);
        DateTimeCheat.Days = 0;
    }

    static void Dispatch(string id, string machine = null) {
        // Builds a goal with a single "machine" parameter and clicks its button, so the dispatch
        // runs without a drawn goal.
        GoalInfo goal = new GoalInfo(id, 1, 10, 0m, new decimal[] { 1 }, "1", false, GoalUIType.DefaultButton, new[] { "machine" });
        goal.parameters["machine"] = machine;
        DailyGoalsUIManager.DailyGoalButtonOnClick(goal);
    }

    [Fact]
    public void GoalActionsGoWhereTheirGoalSends() {
        Scene();
        GameObject spinControls = new GameObject("SpinControls");
        new GameObject("GameControlUI").AddComponent<GameControlUI>().spinControls = spinControls;
        SlotsEngine.Instance.overlay.SetActive(false);
        // With no lobby object, a machine goal loads that level under the overlay and hides the
        // spin controls. The overlay goes off within two seconds.
        Dispatch(GOAL_SPIN_NUM_TIMES_ON_MACHINE, "ReelsOne");
        Assert.Equal("ReelsOne", LevelManager.currentLevelName);
        Assert.True(SlotsEngine.Instance.overlay.activeSelf);
        Assert.False(spinControls.activeSelf);
        Run(2);
        Assert.False(SlotsEngine.Instance.overlay.activeSelf);

        spinControls.SetActive(true);
        // With a MachineStateManager in the scene, the same goal switches machines and the spin
        // controls stay on.
        new GameObject("Lobby").AddComponent<MachineStateManager>();
        Host.RunFrame(0.1f);
        Dispatch(GOAL_SPIN_NUM_TIMES_ON_MACHINE, "LuckyStars");
        Assert.Equal("LuckyStars", LevelManager.currentLevelName);
        Assert.True(spinControls.activeSelf);

        StoreController store = new GameObject("StoreRoot").AddComponent<StoreController>();
        store.gameObject.AddComponent<StoreRootOnDemand>();
        StoreViewUI storeView = Prefab<StoreViewUI>("StoreView");
        GameObject storeCamera = Child(storeView.gameObject, "Camera");
        storeCamera.SetActive(false);
        Set(storeView, "storeCamera", storeCamera);
        Add<UIButton>(storeView, "closeButton");
        storeView.gameObject.SetActive(true);
        // The VIP goal opens the store, turning on its camera, and tracks a buy-button event.
        Dispatch(GOAL_GAIN_NUM_VIP_LEVELS);
        Assert.True(storeCamera.activeSelf);
        Assert.Equal(Events.BUY_BUTTON, App.Tracker.Tracked.Last());

        EmailCollectionPopUp email = Prefab<EmailCollectionPopUp>("EmailCollectionPopUp");
        Add<UILabel>(email, "errorMessageLabel");
        Add<UILabel>(email, "emailInputLabel");
        GameObject queued = new GameObject("QueuedWindow");
        WindowsManager.Instance.AddToQueue(queued);
        int emailChallenge = NewChallenge(ChallengeType.RecordEmailAdded);
        // The email goal hides the queued window. Entering an address and posting
        // OnClickUpdateMail completes the email challenge.
        Dispatch(GOAL_SUBSCRIBE_BY_EMAIL);
        Assert.False(queued.activeSelf);
        Object.FindObjectOfType<EmailCollectionPopUp>().OnEmailLabelInput("player@example.com");
        EventExtension.DispatchGlobalEvent("OnClickUpdateMail");
        Assert.True(Challenge(emailChallenge).isComplete());

        int tweetChallenge = NewChallenge(ChallengeType.ShareToTwitter);
        Dispatch(GOAL_POST_A_TWEET);
        // The tweet shares the viral text and the recommender URL, joined by a space, and
        // completes its challenge. The SMS invite sends the same kind of text.
        Assert.Equal(App.Config.twitterViralText + " " + App.Config.recommenderUrl, IntentPlugin.Shared.Last());
        Assert.True(Challenge(tweetChallenge).isComplete());
        Dispatch(GOAL_SMS_INVITE);
        Assert.Equal(App.Config.smsViralText + " " + App.Config.recommenderUrl, ContactsPlugin.Invitations.Last());
        int asked = FacebookPlugin.Performed.Count;
        Dispatch(GOAL_CONNECT_TO_FACEBOOK);
        Assert.Equal(asked + 1, FacebookPlugin.Performed.Count);
    }

    [Fact]
    public void QAActionsDrawAndCompleteGoalsThroughTheirChallenges() {
        Scene();
        DailyGoalsManager manager = DailyGoalsManager.Instance;
        // NextGoals draws a set sharing no challenge with the old one. A random completion makes
        // one goal complete, and a tier completion brings the count to four.
        int[] first = Ids();
        manager.QAHACKNextGoals();
        Assert.Empty(first.Intersect(Ids()));
        manager.QAHACKCompleteARandomGoal();
        Assert.Equal(1, Completed());
        manager.QAHACKCompleteATier();
        Assert.Equal(4, Completed());
        Assert.All(Goals().Where(g => g.completed), g => Assert.True(Challenge(g.challengeId).isComplete()));
        int[] played = Ids();
        // A new day clears every completion and draws new challenges.
        manager.QAHACKNewDay();
        Assert.Equal(0, Completed());
        Assert.Empty(played.Intersect(Ids()));
    }
}
