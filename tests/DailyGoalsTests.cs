using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MiniJSON;
using pririto.plugins;
using UnityEngine;
using Xunit;

public class DailyGoalsTests {

    // A new process starts the manager's session statics afresh.
    class NewProcess : DailyGoalsManager {
        public static void Start() { initialized = false; }
    }

    static FieldInfo FieldOf(object target, string name) {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
    }

    static T Get<T>(object target, string name) { return (T)FieldOf(target, name).GetValue(target); }

    static void Set(object target, string name, object value) { FieldOf(target, name).SetValue(target, value); }

    static GameObject Child(GameObject parent, string name) {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static T Child<T>(GameObject parent, string name) where T : Component {
        return Child(parent, name).AddComponent<T>();
    }

    static GameObject Prefab(string name) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        Resources.Register(name, go);
        return go;
    }

    // The scene at player level 10: machines, the engine, the credits and the goals' prefabs.
    static void Scene(int level = 10) {
        Host.Reset();
        NewProcess.Start();
        DateTimeCheat.Days = 0;
        App.Player.level = level;
        App.Player.credits = 1000m;
        App.Player.Email = string.Empty;
        LevelManager levels = new GameObject("LevelManager").AddComponent<LevelManager>();
        levels.levels = new[] { Level("LuckyStars", 1), Level("ReelsOne", 5), Level("Birthday", 50) };
        new GameObject("SlotsEngine").AddComponent<SlotsEngine>().overlay = new GameObject("Overlay");
        GameObject stats = new GameObject("PlayerStats");
        PlayerScore score = stats.AddComponent<PlayerScore>();
        score.creditsLabel = Child<UILabel>(stats, "Credits");
        score.levelLabel = Child<UILabel>(stats, "Level");
        GameObject statView = Child(stats, "CreditsStatView");
        statView.tag = "PlayerCreditsStatView";
        statView.AddComponent<CurrencyStatView>().spritePosition = Child(statView, "Coin").transform;

        GameObject go = Prefab("prefabs/MonolithWindows/DailyGoalsBannerPopup");
        DailyGoalsBannerPopup banner = go.AddComponent<DailyGoalsBannerPopup>();
        foreach (string label in new[] { "indexLabel", "descriptionLabel", "completeTierDescLabel" })
            Set(banner, label, Child<UILabel>(go, label));
        foreach (string part in new[] { "tickObj", "uncompleteTierUI", "completeTierUI", "rewardGroup", "allTiersCompleteUI", "allTiersCompleteTick" })
            Set(banner, part, Child(go, part));
        Set(banner, "tierIcon", Child<UISprite>(go, "TierIcon"));
        NiceButton button = Child<NiceButton>(go, "Button");
        button.label = Child<UILabel>(button.gameObject, "Label");
        Set(banner, "button", button);
        Set(banner, "buttonBG", Child<UISprite>(button.gameObject, "Background"));
        GameObject reward = Child(Get<GameObject>(banner, "rewardGroup"), "Reward");
        reward.AddComponent<UILabel>();
        Set(banner, "completeTierRewardLabel", reward.AddComponent<TickUpLabel>());
        Set(banner, "rewardCoinParticles", Child<ParticleSystem>(go, "Coins"));
        Set(banner, "tweenings", go.AddComponent<TweenPosition>());
        Set(banner, "worldToScreenSpaceAnchor", go.AddComponent<WorldToScreenSpaceAnchor>());

        GameObject popup = Prefab("DailyGoalsPopup");
        popup.AddComponent<DailyGoalsPopup>();
        DailyGoalsWindow window = popup.AddComponent<DailyGoalsWindow>();
        window.collectButtonLabel = Child<UILabel>(popup, "CollectLabel");
        window.collectButtonLabelAmount = Child<UILabel>(popup, "CollectAmount");
        window.timerLabel = Child<UILabel>(popup, "Timer");
        window.collectButton = Child<UIButton>(popup, "CollectButton");
        window.coinSystem = Child<ParticleSystem>(popup, "Coins");
        window.flashSparkle = Child<ParticleSystem>(popup, "Sparkle");
        window.goalCheckedOffSound = new AudioClip();
        window.goalColllectedSound = new AudioClip();
        StatViewReplicator replicator = Child<StatViewReplicator>(popup, "StatView");
        replicator.StatViewDuplicateParent = Child(replicator.gameObject, "Duplicate");
        Set(window, "statView", replicator);
        Host.RunFrame(0.1f);
    }

    static LevelDefinition Level(string name, int unlockLevel) {
        LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
        level.levelName = level.name = name;
        level.unlockLevel = unlockLevel;
        return level;
    }

    static void Run(float seconds) {
        for (int i = 0; i < seconds * 10; i++) Host.RunFrame(0.1f);
    }

    static GoalInfo[] Goals() { return Get<GoalInfo[]>(DailyGoalsManager.Instance, "currentGoals"); }

    static int[] Ids() { return Goals().Select(g => g.challengeId).ToArray(); }

    static int Completed() { return Goals().Count(g => g.completed); }

    static DailyGoalsWindow OpenWindow() {
        ConnectionlessPopupManager.EnableWindow<DailyGoalsPopup>(PopupWindowLoader.PopupWindow.DAILYGOALS, true);
        return UnityEngine.Object.FindObjectOfType<DailyGoalsWindow>();
    }

    static void Restart() {
        UnityEngine.Object.DestroyImmediate(DailyGoalsUIManager.Instance.gameObject);
        UnityEngine.Object.DestroyImmediate(ChallengeTracker.Instance.gameObject);
        UnityEngine.Object.DestroyImmediate(DailyGoalsManager.Instance.gameObject);
        NewProcess.Start();
    }

    [Fact]
    public void NineGoalsAreDrawnOnceUnlockedSavedAndLoadedAgainOnTheNextStart() {
        Scene(7);
        DailyGoalsManager manager = DailyGoalsManager.Instance;
        Assert.False(manager.isInitialized);
        Assert.False(PlayerPrefs.HasKey("dg_dailyGoals_data"));

        App.Player.level = 10;
        NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
        GoalInfo[] goals = Goals();
        for (int i = 0; i < 9; i++) {
            Assert.Equal(i + 1, goals[i].tier);
            Assert.True(goals[i].currentReward > 0 && goals[i].currentGoalValue > 0);
            Assert.NotEqual(string.Empty, goals[i].description);
            Assert.NotNull(ChallengeTracker.Instance.getChallenge(goals[i].challengeId));
            if (goals[i].ParameterKeys.Contains("machine"))
                Assert.Contains((string)goals[i].parameters["machine"], new[] { "LuckyStars", "ReelsOne" });
        }
        GoalInfo place = new GoalInfo(SlotsGameplayGoalSet.GOAL_PLACE_NUM_IN_TOURNAMENT, 4, 20, 0m, new decimal[] { 1 }, "3");
        place.setUp();
        Assert.Equal("Place 3rd or better in a Tournament", new SlotsDailyGoalsHelper().getTaskLocalization(ref place));
        Assert.Equal(goals[3].currentReward + goals[4].currentReward + goals[5].currentReward, manager.TotalReward(1));
        ChallengeTracker.Instance.debugMakeComplete(goals[4].challengeId);
        string[] drawn = goals.Select(g => g.identifier + g.currentGoalValue + g.currentReward + g.challengeId + g.description + g.completed).ToArray();

        Restart();
        Assert.Equal(drawn, Goals().Select(g => g.identifier + g.currentGoalValue + g.currentReward + g.challengeId + g.description + g.completed));
        Assert.True(DailyGoalsManager.Instance.isInitialized);
        Assert.True(ChallengeTracker.Instance.getChallenge(Goals()[4].challengeId).isComplete());
    }

    [Fact]
    public void ADayLaterANewSetIsDrawn() {
        Scene();
        int[] first = Ids();
        DateTimeCheat.Days = 0.99;
        OpenWindow().gameObject.SetActive(false);
        Assert.Equal(first, Ids());

        DateTimeCheat.Days = 1.01;
        OpenWindow();
        int[] second = Ids();
        Assert.Empty(first.Intersect(second));
        Assert.All(first, id => Assert.Null(ChallengeTracker.Instance.getChallenge(id)));
        Assert.True(DailyGoalsManager.Instance.remainTime().TotalHours > 23.9);

        DateTimeCheat.Days = 2.02;
        Restart();
        Assert.Empty(second.Intersect(Ids()));
        DateTimeCheat.Days = 0;
    }

    [Fact]
    public void NoGoalRepeatsInsideAGroupOfThree() {
        Scene();
        for (int day = 0; day < 200; day++) {
            DailyGoalsManager.Instance.QAHACKNewDay();
            GoalInfo[] goals = Goals();
            for (int group = 0; group < 3; group++)
                Assert.Equal(3, goals.Skip(group * 3).Take(3).Select(g => g.identifier).Distinct().Count());
        }
    }

    [Fact]
    public void ACompletedGoalShowsOnTheBannerAndItsTierIsPaidOnce() {
        Scene();
        DailyGoalsManager manager = DailyGoalsManager.Instance;
        while (Goals()[0].identifier != SlotsGameplayGoalSet.GOAL_COLLECT_LOGIN_BONUS)
            manager.QAHACKNewDay();
        NotificationCenter.DefaultCenter.PostNotification(null, "OnBonusCollected");

        DailyGoalsBannerPopup banner = UnityEngine.Object.FindObjectOfType<DailyGoalsBannerPopup>();
        Assert.True(Goals()[0].completed);
        Assert.Equal("1.", Get<UILabel>(banner, "indexLabel").text);
        Assert.Equal("Collect Bonus #currency", Get<UILabel>(banner, "descriptionLabel").text);
        Assert.Equal("bronze_medal", Get<UISprite>(banner, "tierIcon").spriteName);
        Assert.True(Get<GameObject>(banner, "tickObj").activeSelf);
        var saved = (Dictionary<string, object>)((List<object>)((Dictionary<string, object>)Json.Deserialize(PlayerPrefs.GetString("dg_dailyGoals_data")))["dg_currentgoals"])[0];
        Assert.Equal(true, saved["goal_completed"]);
        Assert.Equal(1000m, App.Player.credits);

        manager.QAHACKCompleteATier();
        decimal tier = manager.TotalReward(0);
        Assert.Equal(1000m + tier, App.Player.credits);
        for (int i = 0; i < 300 && !Get<GameObject>(banner, "completeTierUI").activeSelf; i++)
            Host.RunFrame(0.1f);
        Assert.Equal("BRONZE TIER COMPLETED", Get<UILabel>(banner, "completeTierDescLabel").text);
        UILabel reward = Get<TickUpLabel>(banner, "completeTierRewardLabel").GetComponent<UILabel>();
        Assert.Equal(tier.ToString("##,##"), reward.text);

        Run(3);
        Assert.Equal("0", reward.text);
        Assert.Equal(1000m + tier, App.Player.credits);
        Assert.Equal((1000m + tier).ToString("#,##0"), PlayerScore.Instance.creditsLabel.text);
        Run(20);
        Assert.False(banner.gameObject.activeSelf);
    }

    [Fact]
    public void TheWindowShowsTheTimerAndCollectsTheFirstTier() {
        Scene();
        DailyGoalsManager manager = DailyGoalsManager.Instance;
        decimal tier = manager.TotalReward(0);
        DateTimeCheat.Days = (86400 - 3909.5) / 86400;
        DailyGoalsWindow window = OpenWindow();
        Assert.Equal("continue", window.collectButtonLabel.text);
        Assert.Equal(tier.ToString("#,##0"), window.collectButtonLabelAmount.text);
        Run(2);
        Assert.Equal("1:05:09", window.timerLabel.text);

        manager.QAHACKCompleteATier();
        window.gameObject.SendMessage("collectReward");
        Assert.Equal("collected", window.collectButtonLabel.text);
        Assert.False(window.collectButton.isEnabled);
        Run(1.1f);
        Assert.Equal("0", window.collectButtonLabelAmount.text);
        Assert.Contains(window.goalColllectedSound, SoundManager.played);
        Run(2);
        Assert.Contains(window.goalCheckedOffSound, SoundManager.played);
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(1000m + tier, App.Player.credits);

        OpenWindow();
        Assert.Equal("collected", window.collectButtonLabel.text);
        Assert.Equal(tier.ToString("#,##0"), window.collectButtonLabelAmount.text);
        DateTimeCheat.Days = 0;
    }

    static GoalInfo Goal(string id) {
        return new GoalInfo(id, 1, 10, 0m, new decimal[] { 1, 2, 3 }, "1", false, GoalUIType.DefaultButton, new[] { "machine" });
    }

    [Fact]
    public void GoalActionsGoWhereTheirGoalSends() {
        Scene();
        GameObject spinControls = new GameObject("SpinControls");
        new GameObject("GameControlUI").AddComponent<GameControlUI>().spinControls = spinControls;
        GoalInfo machine = Goal(SlotsGameplayGoalSet.GOAL_SPIN_NUM_TIMES_ON_MACHINE);
        machine.parameters["machine"] = "ReelsOne";
        DailyGoalsUIManager.DailyGoalButtonOnClick(machine);
        Assert.Equal("ReelsOne", LevelManager.currentLevelName);
        Assert.True(SlotsEngine.Instance.overlay.activeSelf);
        Assert.False(spinControls.activeSelf);
        Run(2);
        Assert.False(SlotsEngine.Instance.overlay.activeSelf);

        spinControls.SetActive(true);
        new GameObject("Lobby").AddComponent<MachineStateManager>();
        Host.RunFrame(0.1f);
        machine.parameters["machine"] = "LuckyStars";
        DailyGoalsUIManager.DailyGoalButtonOnClick(machine);
        Assert.Equal("LuckyStars", LevelManager.currentLevelName);
        Assert.True(spinControls.activeSelf);

        GameObject store = new GameObject("StoreRoot");
        store.AddComponent<StoreRootOnDemand>();
        store.AddComponent<StoreController>();
        GameObject view = Child(store, "StoreView");
        view.SetActive(false);
        StoreViewUI storeView = view.AddComponent<StoreViewUI>();
        Set(storeView, "storeCamera", Child(view, "Camera"));
        Get<GameObject>(storeView, "storeCamera").SetActive(false);
        Set(storeView, "closeButton", Child<UIButton>(view, "Close"));
        view.SetActive(true);
        DailyGoalsUIManager.DailyGoalButtonOnClick(Goal(SlotsGameplayGoalSet.GOAL_GAIN_NUM_VIP_LEVELS));
        Assert.True(storeView.StoreCameraActive());
        Assert.Equal(Events.BUY_BUTTON, App.Tracker.Tracked.Last());

        GameObject email = Prefab("EmailCollectionPopUp");
        EmailCollectionPopUp popup = email.AddComponent<EmailCollectionPopUp>();
        Set(popup, "errorMessageLabel", Child<UILabel>(email, "Error"));
        Set(popup, "emailInputLabel", Child<UILabel>(email, "Input"));
        GameObject queued = new GameObject("QueuedWindow");
        WindowsManager.Instance.AddToQueue(queued);
        int emailChallenge = ChallengeTracker.Instance.addChallenge(ChallengeType.RecordEmailAdded, "ChallengeTaskComplete", 1, 0, string.Empty, true, true);
        DailyGoalsUIManager.DailyGoalButtonOnClick(Goal(SlotsGameplayGoalSet.GOAL_SUBSCRIBE_BY_EMAIL));
        Assert.False(queued.activeSelf);
        popup = UnityEngine.Object.FindObjectOfType<EmailCollectionPopUp>();
        popup.OnEmailLabelInput("player@example.com");
        EventExtension.DispatchGlobalEvent("OnClickUpdateMail");
        Assert.True(ChallengeTracker.Instance.getChallenge(emailChallenge).isComplete());

        int tweetChallenge = ChallengeTracker.Instance.addChallenge(ChallengeType.ShareToTwitter, "ChallengeTaskComplete", 1, 0, string.Empty, true, true);
        DailyGoalsUIManager.DailyGoalButtonOnClick(Goal(SlotsGameplayGoalSet.GOAL_POST_A_TWEET));
        Assert.Equal(App.Config.twitterViralText + " " + App.Config.recommenderUrl, IntentPlugin.Shared.Last());
        Assert.True(ChallengeTracker.Instance.getChallenge(tweetChallenge).isComplete());
        DailyGoalsUIManager.DailyGoalButtonOnClick(Goal(SlotsGameplayGoalSet.GOAL_SMS_INVITE));
        Assert.Equal(App.Config.smsViralText + " " + App.Config.recommenderUrl, ContactsPlugin.Invitations.Last());
        int asked = FacebookPlugin.Performed.Count;
        DailyGoalsUIManager.DailyGoalButtonOnClick(Goal(SlotsGameplayGoalSet.GOAL_CONNECT_TO_FACEBOOK));
        Assert.Equal(asked + 1, FacebookPlugin.Performed.Count);
    }

    [Fact]
    public void QAActionsDrawAndCompleteGoalsThroughTheirChallenges() {
        Scene();
        DailyGoalsManager manager = DailyGoalsManager.Instance;
        int[] first = Ids();
        manager.QAHACKNextGoals();
        Assert.Empty(first.Intersect(Ids()));
        manager.QAHACKCompleteARandomGoal();
        Assert.Equal(1, Completed());
        manager.QAHACKCompleteATier();
        Assert.Equal(4, Completed());
        Assert.All(Goals().Where(g => g.completed), g => Assert.True(ChallengeTracker.Instance.getChallenge(g.challengeId).isComplete()));
        int[] played = Ids();
        manager.QAHACKNewDay();
        Assert.Equal(0, Completed());
        Assert.Empty(played.Intersect(Ids()));

        int place = ChallengeTracker.Instance.addChallenge(ChallengeType.PlaceInTournament, "ChallengeTaskComplete", 1, 3, string.Empty, true, true);
        ChallengeTracker.Instance.PlacedInTournament(5);
        Assert.False(ChallengeTracker.Instance.getChallenge(place).isComplete());
        ChallengeTracker.Instance.PlacedInTournament(2);
        Assert.True(ChallengeTracker.Instance.getChallenge(place).isComplete());
    }
}
