/*
 * Tests the debug tools: the statistics table that DebugStats draws through GUILayout from
 * per-level PlayerPrefs totals, and the handlers of DebugTweakPanel. PanelScene builds the panel,
 * filling its fields through ScenePart while it is inactive, and reuses a LevelManager or
 * SlotsEngine that an earlier scene left behind. OpenPanel starts from a reset host unless told to
 * keep that scene. The panel hides itself at start, so each test turns it back on and runs one
 * frame before calling its handlers by name. Several tests borrow the scene builders of the
 * tournament, VIP, sales, store and daily goal tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static ScenePart;

public class DebugToolsTests {

    static LevelManager Levels(params string[] names) {
        LevelManager levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        // Each level gets only a name, which is enough for the statistics table and for the level
        // lookups by name.
        levelManager.levels = new LevelDefinition[names.Length];
        for (int i = 0; i < names.Length; i++) {
            levelManager.levels[i] = ScriptableObject.CreateInstance<LevelDefinition>();
            levelManager.levels[i].levelName = names[i];
        }
        return levelManager;
    }

    [Fact]
    public void StatisticsTableShowsEachLevelsReturns() {
        Host.Reset();
        Levels("ReelsOne", "Birthday");
        PlayerPrefs.SetInt("totalSpins_ReelsOne", 1200);
        PlayerPrefs.SetFloat("totalSpent_ReelsOne", 10000f);
        PlayerPrefs.SetFloat("totalWon_ReelsOne", 8000f);
        PlayerPrefs.SetFloat("totalWonFreeSpins_ReelsOne", 1000f);
        PlayerPrefs.SetFloat("totalWonMiniGame_ReelsOne", 500f);
        PlayerPrefs.SetInt("totalPlaysMiniGame_ReelsOne", 3);
        GameObject stats = new GameObject("DebugStats");
        stats.AddComponent<DebugStats>();
        Host.RunFrame(0.1f);

        // The totals are worked out from the ReelsOne keys: total won 9,500 is 8000 + 1000 + 500
        // over 10,000 spent. That gives spin wins 80%, free spins 10%, mini game 5% over its 3
        // plays, and RTP 95%. Birthday has no keys, so it shows zeros. The "X" close button is
        // drawn first.
        Assert.Equal(new[] {
            "X", "Level", "ReelsOne", "Birthday", "Spins", "1,200", "0", "Total Spent", "10,000", "0",
            "Total Won", "9,500", "0", "Spin Wins", "80%", "0%", "Free Spins", "10%", "0%",
            "Mini game", "(3) 5%", "(0) 0%", "RTP Total", "95%", "0%"
        }, GUILayout.Drawn.ToArray());

        // Clicking the queued "X" on the next frame turns the statistics object off.
        GUILayout.QueueClick("X");
        Host.RunFrame(0.1f);
        Assert.False(stats.activeSelf);
    }

    [Fact]
    public void StatisticsWithoutLevelManagerSaySo() {
        Host.Reset();
        new GameObject("DebugStats").AddComponent<DebugStats>();
        Host.RunFrame(0.1f);
        Assert.Equal(new[] { "X", "No levelmanager found" }, GUILayout.Drawn.ToArray());
    }

    class PanelScene {
        public DebugTweakPanel panel;
        public PlayerScore score;

        public PanelScene() {
            // Keeps a LevelManager an earlier scene made, since that scene's tests rely on its
            // levels.
            if (LevelManager.Instance == null) {
                Levels("ReelsOne", "Birthday");
            }
            // When a scene already has an engine, no PlayerScore is made here and score stays
            // null.
            if (!Object.FindObjectOfType<SlotsEngine>()) {
                new GameObject("SlotsEngine").AddComponent<SlotsEngine>();
                ScenePart.Fill(score = new GameObject("PlayerScore").AddComponent<PlayerScore>());
            }
            new GameObject("DragRigidbody").AddComponent<DragRigidbody>();
            // The damper of 20 is the value the panel's carousel damper label shows at start.
            new GameObject("Carousel").AddComponent<UICarousel>().hingeJoint.spring.damper = 20f;

            GameObject root = new GameObject("DebugTweakPanel");
            // The root stays inactive while ScenePart fills the panel's fields, so they are set
            // before the panel starts up on activation.
            root.SetActive(false);
            ScenePart.Fill(panel = root.AddComponent<DebugTweakPanel>());
            root.SetActive(true);
        }

        public string Text(string label) {
            return ScenePart.Text(panel, label);
        }

        // As a panel button does: the message by name to the panel.
        public void Click(string handler) {
            panel.gameObject.SendMessage(handler);
        }
    }

    // The license-like device check stays in force: the panel hides itself here, and its handlers are
    // tried behind that by showing it again as a company device would.
    static PanelScene OpenPanel(bool reset = true) {
        if (reset) {
            Host.Reset();
        }
        PanelScene scene = new PanelScene();
        // At this point the panel has already hidden itself.
        Assert.False(scene.panel.gameObject.activeSelf);
        scene.panel.gameObject.SetActive(true);
        Host.RunFrame(0.1f);
        return scene;
    }

    [Fact]
    public void PlayerHandlersChangeTheLevelAndTheSessionState() {
        PanelScene scene = OpenPanel();
        App.Player.level = 9;
        // Raising the level writes it to PlayerPrefs and to the score's level label. Two
        // decrements from 10 then show "8".
        scene.Click("OnLevelUpButtonClicked");
        Assert.Equal(10, App.Player.level);
        Assert.Equal(10, PlayerPrefs.GetInt("player_level"));
        Assert.Equal("10", scene.score.levelLabel.text);
        scene.Click("OnLevelDownButtonClicked");
        scene.Click("OnLevelDownButtonClicked");
        Assert.Equal("8", scene.score.levelLabel.text);

        // Each session handler changes what the player info label reports: a returning user gets 8
        // days since the last load and 20 boosted spins, an early session gets 10 spins, and an
        // engagement day forces a big win.
        scene.Click("OnSetReturningUserButtonClicked");
        Assert.StartsWith("last load: 8 days ago\nRNG boosted spins: 20\n", scene.Text("playerInfoLabel"));
        Assert.Contains("next bonus wheel boosted? yes", scene.Text("playerInfoLabel"));
        scene.Click("OnSetEarlySessionButtonClicked");
        Assert.Contains("early session spins: 10\n", scene.Text("playerInfoLabel"));
        scene.Click("OnAddEngagementDayButtonClicked");
        Assert.Contains("engagement incentive day 1\n  force big win: yes", scene.Text("playerInfoLabel"));

        PlayerPrefs.SetInt("player_level", 30);
        // The player reset deletes the saved level and starts an exit countdown at 3. After 25
        // frames of 0.1 s, which is 2.5 s, the label reads 1.
        scene.Click("OnResetPlayerButtonClicked");
        Assert.False(PlayerPrefs.HasKey("player_level"));
        Assert.Equal("Exiting App in... 3", scene.Text("exitingAppLabel"));
        for (int i = 0; i < 25; i++) {
            Host.RunFrame(0.1f);
        }
        Assert.Equal("Exiting App in... 1", scene.Text("exitingAppLabel"));
    }

    [Fact]
    public void CreditHandlersMoveTheBalanceInBetSteps() {
        PanelScene scene = OpenPanel();
        // A bet level of 5 gives a bet of 500 credits, which is the step the handlers below use.
        SlotsEngine.Instance.SetBetLevel(5m);
        PlayerScore.Instance.SetCredits(10050m);

        // Halving 10,050 would give 5,025, but the balance lands on 5,000, a whole number of 500
        // bets. From there, +50% gives 7,500, +1 bet 8,000, +10 bets 13,000 and −1 bet 12,500.
        scene.Click("OnMinus50PercentButtonClicked");
        Assert.Equal(5000m, App.Player.credits);
        scene.Click("OnPlus50PercentButtonClicked");
        Assert.Equal(7500m, App.Player.credits);
        scene.Click("OnIncCurrentBetCreditsButtonClicked");
        Assert.Equal(8000m, App.Player.credits);
        scene.Click("OnIncCurrentBetX10CreditsButtonClicked");
        Assert.Equal(13000m, App.Player.credits);
        scene.Click("OnDecCurrentBetCreditsButtonClicked");
        Assert.Equal(12500m, App.Player.credits);
        // The new balance reaches the credits label as "12,500" and is saved as the string
        // "12500".
        Assert.Equal("12,500", scene.score.creditsLabel.text);
        Assert.Equal("12500", PlayerPrefs.GetString("player_credits"));

        // The object's name is the amount, and taking 20,000 from 12,500 leaves 0, not a negative
        // balance.
        scene.panel.AdjustCredits(new GameObject("-20000"));
        Assert.Equal(0m, App.Player.credits);
        scene.Click("OnSetInitCreditsButtonClicked");
        Assert.Equal(Economy.initialCredits, App.Player.credits);
    }

    [Fact]
    public void SlidersSetTimeScaleReelSpeedAndTheTweaks() {
        PanelScene scene = OpenPanel();
        Assert.Equal("50", scene.Text("springTweakLabel"));
        Assert.Equal("20", scene.Text("carouselDamperLabel"));

        scene.panel.timeScaleSlider.sliderValue = 0.5f;
        // The time scale is 0.1 + slider × 9.9, so 0.5 gives 5.05. A slider of 0.09 gives 0.991,
        // which is shown as 1.00, and the slider is moved to 0.9 / 9.9 so it maps back to exactly
        // 1.
        scene.Click("TimeScaleSliderChange");
        Assert.Equal("5.05", scene.Text("timeScaleLabel"));
        Assert.Equal(5.05f, Time.timeScale, 3);
        scene.panel.timeScaleSlider.sliderValue = 0.09f;
        scene.Click("TimeScaleSliderChange");
        Assert.Equal("1.00", scene.Text("timeScaleLabel"));
        Assert.Equal(0.9f / 9.9f, scene.panel.timeScaleSlider.sliderValue, 4);

        // A slider of 1/3.5 shows a reel speed of 1.50.
        scene.panel.reelSpeedSlider.sliderValue = 1f / 3.5f;
        scene.Click("ReelSpeedSliderChange");
        Assert.Equal("1.50", scene.Text("reelSpeedLabel"));

        // The spring and damper sliders scale by 100: 0.3 gives 30 and 0.75 gives 75.
        scene.panel.springTweakSlider.sliderValue = 0.3f;
        scene.Click("OnSpringSliderChange");
        Assert.Equal(30f, Object.FindObjectOfType<DragRigidbody>().spring, 3);
        scene.panel.carouselDamperSlider.sliderValue = 0.75f;
        scene.Click("OnCarouselDampChange");
        Assert.Equal(75f, Object.FindObjectOfType<UICarousel>().hingeJoint.spring.damper, 3);

        // The resets bring the spring back to 50 and the damper back to the 20 the carousel had at
        // start.
        scene.Click("ResetDragTweaks");
        scene.Click("ResetCarouselTweaks");
        Assert.Equal(50f, Object.FindObjectOfType<DragRigidbody>().spring, 3);
        Assert.Equal("20", scene.Text("carouselDamperLabel"));
        Time.timeScale = 1f;
    }

    [Fact]
    public void WindowHandlersShowCentreAndHideThePanelAndItsSelectors() {
        PanelScene scene = OpenPanel();
        DebugTweakPanel panel = scene.panel;
        // Centring shows the draggable panel and its cancel background and moves the root to x =
        // 420. A click on the background moves it back to 0, and the panel turns off within 0.3 s.
        panel.CenterWindowPosition();
        Assert.True(panel.draggablePanel.gameObject.activeSelf && panel.cancelBG.activeSelf);
        Assert.Equal(420f, panel.draggableRoot.localPosition.x);

        UICamera.Notify(panel.cancelBG, "OnClick", null);
        Assert.False(panel.cancelBG.activeSelf);
        Assert.Equal(0f, panel.draggableRoot.localPosition.x);
        Host.RunFrame(0.3f);
        Assert.False(panel.draggablePanel.gameObject.activeSelf);

        scene.Click("OnLevelSelectButtonClicked");
        Assert.True(panel.levelSelector.gameObject.activeSelf);
        scene.Click("OnLanguageSelectButtonClicked");
        Assert.True(panel.DebugLanguageSelector.gameObject.activeSelf);

        // The language cycle goes from "en" to "de", which is saved under "Language", and then
        // wraps back to "en".
        Localization.instance.languages = new[] { new Localization.Language { name = "en" }, new Localization.Language { name = "de" } };
        Localization.instance.currentLanguage = "en";
        scene.Click("NextLanguage");
        Assert.Equal("de", PlayerPrefs.GetString("Language"));
        scene.Click("NextLanguage");
        Assert.Equal("en", Localization.instance.currentLanguage);
    }

    [Fact]
    public void QaHandlersResetTheFeaturesSavedState() {
        // The tournament scene comes first and OpenPanel(false) keeps it, so the speed-up handler
        // finds the tournament for EyeOfRa and moves its end to within 90 seconds.
        BYOCTournamentManager tournaments = TournamentTests.NewManager("KINGOFTOMB", "EyeOfRa");
        PanelScene scene = OpenPanel(false);
        scene.Click("OnSpeedUpTourneysButtonClicked");
        Assert.InRange((tournaments.getTournamentForMachine("EyeOfRa").timeEnd - System.DateTime.Now).TotalSeconds, 1, 90);
        App.Config.gameName = "TAR";
        GameObject store = new GameObject("Store");
        store.SetActive(false);
        ScenePart.Fill(store.AddComponent<StoreViewUI>());
        store.SetActive(true);
        PlayerPrefs.SetInt("player_got_free_item", 1);
        App.Player.TotalPurchase = 20f;
        App.Player.VipPoints = 5000;
        // Resetting the free purchase clears the saved flag and the total purchase, and resetting
        // the VIP level clears the saved points.
        scene.Click("OnResetFreePurchaseButtonClicked");
        scene.Click("OnResetVipLevelButtonClicked");
        Assert.Equal(0, PlayerPrefs.GetInt("player_got_free_item"));
        Assert.Equal(0f, App.Player.TotalPurchase);
        Assert.Equal(0, PlayerPrefs.GetInt("player_vip_points"));

        App.Player.last_daily_credits = System.DateTime.UtcNow;
        PlayerPrefs.SetString("bonus_wheel_next_free", System.DateTime.UtcNow.AddHours(5).Ticks.ToString());
        // Clearing the bonus sets the daily credit date to MinValue and deletes the saved time of
        // the next free bonus wheel.
        scene.panel.ResetBonusCollect();
        Assert.Equal(System.DateTime.MinValue, App.Player.last_daily_credits);
        Assert.False(PlayerPrefs.HasKey("bonus_wheel_next_free"));

        new GameObject("MachineLeveling").AddComponent<MachineLeveling>();
        LevelManager.Instance.SetCurrentLevel("EyeOfRa", false);
        // Two increases and a decrease on the current machine leave its saved level at 2. The
        // machine reset then deletes the key.
        scene.panel.IncreaseMachineLevel();
        scene.panel.IncreaseMachineLevel();
        scene.panel.DecreaseMachineLevel();
        Assert.Equal(2, PlayerPrefs.GetInt("machine_level_EyeOfRa"));
        scene.panel.ResetMachineLevels();
        Assert.False(PlayerPrefs.HasKey("machine_level_EyeOfRa"));

        scene.panel.QueensAddWin();
        scene.panel.QueensSubtractSpin();
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("queens_favor_progress"));
        scene.panel.ResetQueensFavor();
        Assert.Equal(0f, PlayerPrefs.GetFloat("queens_favor_progress"));

        DefaultHandler<TimedSalesHandler>.Instance.GiveFreePerk(SaleType.TimedSale3_DoubleUp, 60, true);
        scene.Click("ResetLTPerks");
        Assert.False(DefaultHandler<TimedSalesHandler>.Instance.IsTimedSaleActive(SaleType.TimedSale3_DoubleUp));

        // With the double-up cheat toggled as here, four SPADE draws turn the last award of 100
        // into 25,600, which is 100 × 256.
        scene.panel.ToggleDoubleUpCheat();
        Game.DubZilch.last_awarded_amount = 100m;
        scene.panel.ToggleDoubleUpCheat();
        for (int i = 0; i < 4; i++) {
            Game.DubZilch.draw(Game.DubZilch.SPADE);
        }
        Assert.Equal(25600m, Game.DubZilch.last_awarded_amount);
        scene.panel.ToggleDoubleUpCheat();

        // The scratcher toggle flips a static flag, and it is flipped back so the flag is not left
        // on.
        scene.panel.ToggleScratcherIteration();
        Assert.True(ScratchCardHandler.toggleIter);
        scene.panel.ToggleScratcherIteration();
        new GameObject("Instantiator").AddComponent<DebugTweakPanelInstantiator>();
        scene.Click("OnDebugTweakPanelDontShowClicked");
        Assert.Equal(1, PlayerPrefs.GetInt("debug_tweak_panel_dont_show"));
        PlayerPrefs.SetString("PREFS_machineNameToTemporaryTestTime_Key", "ReelsOne");
        scene.Click("deleteTemporaryUnlockedMachineDates");
        Assert.Equal(string.Empty, PlayerPrefs.GetString("PREFS_machineNameToTemporaryTestTime_Key"));
    }

    [Fact]
    public void QaHandlersReachSalesPurchasesNotificationsAndTheVipGift() {
        // The VIP test scene is kept by OpenPanel(false), and the lobby scene must exist before
        // the sale handlers can show windows.
        VipTests.FridayScene();
        PanelScene scene = OpenPanel(false);
        Game.currentScene = Game.GameScenes.mainMenu;
        SalesTests.Lobby lobby = new SalesTests.Lobby();
        Host.RunFrame(0.1f);
        // Each sale step shows the next window: first the default sale, then the non-purchaser
        // reminder. The three-minute sale makes a VIP reminder that ends about three minutes from
        // now.
        scene.Click("ProgressSale");
        Assert.Equal(new[] { "SaleWindow_Default" }, lobby.Shown());
        scene.Click("ProgressSale");
        Assert.Equal(new[] { "ReminderWindow_non_purchasers_reminder" }, lobby.Shown());
        scene.Click("ThreeMinutesSales");
        Sale sale = DefaultHandler<SalesHandler>.Instance.GetCurrentSale();
        Assert.Equal(SaleType.vip_reminder, sale.saleType);
        Assert.InRange((sale.endTime - DateTimeCheat.UtcNow).TotalMinutes, 2.9, 3);
        DefaultHandler<SalesHandler>.Instance.hackedTime = DefaultHandler<SalesHandler>.Instance.hackedProgression = false;

        List<string> failed = new List<string>();
        // One listener serves as both callbacks and records each SKU. Both purchases end in it,
        // and the store shows its purchase-failed notice.
        System.Action<NativePurchase> onFailed = purchase => failed.Add(purchase.Sku);
        App.Purchases.addPurchaseListener(onFailed, onFailed);
        new GameObject("BonusWheelManager").AddComponent<BonusWheelManager>();
        StoreViewUI store = StoreTests.StoreRoot();
        scene.Click("PurchaseNoAds");
        Assert.True(ScenePart.On(store, "notificationWindow"));
        Assert.Equal("purchase_failed", ScenePart.Text(store, "notificationLabel"));
        scene.Click("PurchaseSecondJackpotWedge");
        // The listener is removed before the check, so later purchases can't add to the list.
        App.Purchases.RemovePurchaseListeners(onFailed, onFailed);
        Assert.Equal(new[] { "no_ads_upgrade", "special_jackpot1_wedge" }, failed);

        scene.Click("PostAllNotifications");
        Assert.Equal(2, LocalNotificationsPlugin.posted.Count);
        scene.Click("ShowVIPRecognitionFriday");
        Assert.NotNull(PerkTests.Shown<VIPGiftPopup>());

        PlayerPrefs.SetInt("more_games_bonus_collected", 1);
        scene.Click("ResetMoreGamesClick");
        Assert.False(PlayerPrefs.HasKey("more_games_bonus_collected"));
        // After the backend and events debug views are turned on, the next frame draws the server
        // reachability line, and the audit tracker is active.
        scene.panel.DebugBackend();
        scene.Click("DebugEvents");
        Host.RunFrame(0.1f);
        Assert.Contains("Server reachable: False", GUILayout.Drawn);
        Assert.True(Object.FindObjectOfType<AuditTracker>().activate);
    }

    [Fact]
    public void QaDailyGoalHandlersDrawAndCompleteGoalsAndOpenTheWindow() {
        DailyGoalsTests.Scene();
        // Registers the daily goals prefab under "DailyGoalsWindow" too, so the panel's handler
        // can load the window by that name.
        Resources.Register("DailyGoalsWindow", Resources.Load<GameObject>("DailyGoalsPopup"));
        NotificationCenter.DefaultCenter.PostNotification(null, "OnDataReady");
        PanelScene scene = OpenPanel(false);
        string drawn = string.Join(",", System.Array.ConvertAll(DailyGoalsTests.Goals(), g => g.challengeId));
        // The random handler draws new goals and opens the window. Finish then completes exactly
        // one goal, and the goal reset clears every completion.
        scene.Click("OnRandomDailyGoalButtonClicked");
        Assert.NotEqual(drawn, string.Join(",", System.Array.ConvertAll(DailyGoalsTests.Goals(), g => g.challengeId)));
        Assert.True(Object.FindObjectOfType<DailyGoalsWindow>().gameObject.activeInHierarchy);
        scene.Click("OnFinishDailyGoalButtonClicked");
        Assert.Single(DailyGoalsTests.Goals(), g => g.completed);
        scene.Click("OnResetDailyGoalButtonClicked");
        Assert.DoesNotContain(DailyGoalsTests.Goals(), g => g.completed);
        // Resetting the daily goals draws a full set of nine again.
        scene.Click("ResetDailyGoals");
        Assert.Equal(9, DailyGoalsTests.Goals().Length);
    }
}
