using System.Reflection;
using UnityEngine;
using Xunit;

public class DebugToolsTests {

    static T Child<T>(GameObject parent, string name) where T : Component {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    static LevelManager Levels(params string[] names) {
        LevelManager levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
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

        Assert.Equal(new[] {
            "X", "Level", "ReelsOne", "Birthday", "Spins", "1,200", "0", "Total Spent", "10,000", "0",
            "Total Won", "9,500", "0", "Spin Wins", "80%", "0%", "Free Spins", "10%", "0%",
            "Mini game", "(3) 5%", "(0) 0%", "RTP Total", "95%", "0%"
        }, GUILayout.Drawn.ToArray());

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
        public UILabel playerInfo, exitingLabel, timeScaleLabel, reelSpeedLabel, springLabel, carouselDamperLabel;
        public UISlider timeScaleSlider, reelSpeedSlider, springSlider, carouselDamperSlider;
        public PlayerScore score;

        public PanelScene() {
            Levels("ReelsOne", "Birthday");
            new GameObject("SlotsEngine").AddComponent<SlotsEngine>();
            score = new GameObject("PlayerScore").AddComponent<PlayerScore>();
            score.creditsLabel = Child<UILabel>(score.gameObject, "Credits");
            score.levelLabel = Child<UILabel>(score.gameObject, "Level");
            new GameObject("DragRigidbody").AddComponent<DragRigidbody>();
            new GameObject("Carousel").AddComponent<UICarousel>().hingeJoint.spring.damper = 20f;

            GameObject root = new GameObject("DebugTweakPanel");
            root.SetActive(false);
            panel = root.AddComponent<DebugTweakPanel>();
            panel.camera = Child<UICamera>(root, "Camera");
            panel.draggablePanel = Child<UIDraggablePanel>(root, "Draggable");
            panel.draggableRoot = new GameObject("DraggableRoot").transform;
            panel.draggableRoot.parent = root.transform;
            panel.levelSelector = new GameObject("LevelSelector").transform;
            panel.cancelBG = new GameObject("CancelBG");
            panel.DebugLanguageSelector = Child<UIPanel>(root, "Languages");
            panel.githubLog = Child<UILabel>(root, "GitLog");
            playerInfo = panel.playerInfoLabel = Child<UILabel>(root, "PlayerInfo");
            timeScaleSlider = panel.timeScaleSlider = Child<UISlider>(root, "TimeScale");
            timeScaleLabel = panel.timeScaleLabel = Child<UILabel>(root, "TimeScaleLabel");
            reelSpeedSlider = panel.reelSpeedSlider = Child<UISlider>(root, "ReelSpeed");
            reelSpeedLabel = panel.reelSpeedLabel = Child<UILabel>(root, "ReelSpeedLabel");
            foreach (string name in new[] { "spring", "damper", "drag", "angularDrag" }) {
                Set(name + "TweakSlider", Child<UISlider>(root, name));
                Set(name + "TweakLabel", Child<UILabel>(root, name + "Label"));
            }
            foreach (string name in new[] { "carouselDamper", "carouselVCutoff", "carouselVSnap", "carouselSnapV", "carouselNonDragSpring" }) {
                Set(name + "Slider", Child<UISlider>(root, name));
                Set(name + "Label", Child<UILabel>(root, name + "Label"));
            }
            springSlider = panel.springTweakSlider;
            springLabel = panel.springTweakLabel;
            carouselDamperSlider = panel.carouselDamperSlider;
            carouselDamperLabel = panel.carouselDamperLabel;
            Set("exitingAppWindow", new GameObject("ExitingApp"));
            exitingLabel = Child<UILabel>(root, "ExitingLabel");
            Set("exitingAppLabel", exitingLabel);
            root.SetActive(true);
        }

        // What the scene sets on the panel's fields, private serialized ones included.
        void Set(string field, object value) {
            typeof(DebugTweakPanel).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(panel, value);
        }

        // As a panel button does: the message by name to the panel.
        public void Click(string handler) {
            panel.gameObject.SendMessage(handler);
        }
    }

    // The license-like device check stays in force: the panel hides itself here, and its handlers are
    // tried behind that by showing it again as a company device would.
    static PanelScene OpenPanel() {
        Host.Reset();
        PanelScene scene = new PanelScene();
        Assert.False(scene.panel.gameObject.activeSelf);
        scene.panel.gameObject.SetActive(true);
        Host.RunFrame(0.1f);
        return scene;
    }

    [Fact]
    public void PlayerHandlersChangeTheLevelAndTheSessionState() {
        PanelScene scene = OpenPanel();
        App.Player.level = 9;
        scene.Click("OnLevelUpButtonClicked");
        Assert.Equal(10, App.Player.level);
        Assert.Equal(10, PlayerPrefs.GetInt("player_level"));
        Assert.Equal("10", scene.score.levelLabel.text);
        scene.Click("OnLevelDownButtonClicked");
        scene.Click("OnLevelDownButtonClicked");
        Assert.Equal("8", scene.score.levelLabel.text);

        scene.Click("OnSetReturningUserButtonClicked");
        Assert.StartsWith("last load: 8 days ago\nRNG boosted spins: 20\n", scene.playerInfo.text);
        Assert.Contains("next bonus wheel boosted? yes", scene.playerInfo.text);
        scene.Click("OnSetEarlySessionButtonClicked");
        Assert.Contains("early session spins: 10\n", scene.playerInfo.text);
        scene.Click("OnAddEngagementDayButtonClicked");
        Assert.Contains("engagement incentive day 1\n  force big win: yes", scene.playerInfo.text);

        PlayerPrefs.SetInt("player_level", 30);
        scene.Click("OnResetPlayerButtonClicked");
        Assert.False(PlayerPrefs.HasKey("player_level"));
        Assert.Equal("Exiting App in... 3", scene.exitingLabel.text);
        for (int i = 0; i < 25; i++) {
            Host.RunFrame(0.1f);
        }
        Assert.Equal("Exiting App in... 1", scene.exitingLabel.text);
    }

    [Fact]
    public void CreditHandlersMoveTheBalanceInBetSteps() {
        PanelScene scene = OpenPanel();
        SlotsEngine.Instance.SetBetLevel(5m);
        PlayerScore.Instance.SetCredits(10050m);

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
        Assert.Equal("12,500", scene.score.creditsLabel.text);
        Assert.Equal("12500", PlayerPrefs.GetString("player_credits"));

        scene.panel.AdjustCredits(new GameObject("-20000"));
        Assert.Equal(0m, App.Player.credits);
        scene.Click("OnSetInitCreditsButtonClicked");
        Assert.Equal((decimal)Economy.initialCredits, App.Player.credits);
    }

    [Fact]
    public void SlidersSetTimeScaleReelSpeedAndTheTweaks() {
        PanelScene scene = OpenPanel();
        Assert.Equal("50", scene.springLabel.text);
        Assert.Equal("20", scene.carouselDamperLabel.text);

        scene.timeScaleSlider.sliderValue = 0.5f;
        scene.Click("TimeScaleSliderChange");
        Assert.Equal("5.05", scene.timeScaleLabel.text);
        Assert.Equal(5.05f, Time.timeScale, 3);
        scene.timeScaleSlider.sliderValue = 0.09f;
        scene.Click("TimeScaleSliderChange");
        Assert.Equal("1.00", scene.timeScaleLabel.text);
        Assert.Equal(0.9f / 9.9f, scene.timeScaleSlider.sliderValue, 4);

        scene.reelSpeedSlider.sliderValue = 1f / 3.5f;
        scene.Click("ReelSpeedSliderChange");
        Assert.Equal("1.50", scene.reelSpeedLabel.text);

        scene.springSlider.sliderValue = 0.3f;
        scene.Click("OnSpringSliderChange");
        Assert.Equal(30f, Object.FindObjectOfType<DragRigidbody>().spring, 3);
        scene.carouselDamperSlider.sliderValue = 0.75f;
        scene.Click("OnCarouselDampChange");
        Assert.Equal(75f, Object.FindObjectOfType<UICarousel>().hingeJoint.spring.damper, 3);

        scene.Click("ResetDragTweaks");
        scene.Click("ResetCarouselTweaks");
        Assert.Equal(50f, Object.FindObjectOfType<DragRigidbody>().spring, 3);
        Assert.Equal("20", scene.carouselDamperLabel.text);
        Time.timeScale = 1f;
    }

    [Fact]
    public void WindowHandlersShowCentreAndHideThePanelAndItsSelectors() {
        PanelScene scene = OpenPanel();
        DebugTweakPanel panel = scene.panel;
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

        Localization.instance.languages = new[] { new Localization.Language { name = "en" }, new Localization.Language { name = "de" } };
        Localization.instance.currentLanguage = "en";
        scene.Click("NextLanguage");
        Assert.Equal("de", PlayerPrefs.GetString("Language"));
        scene.Click("NextLanguage");
        Assert.Equal("en", Localization.instance.currentLanguage);
    }
}
