using UnityEngine;
using System.Collections.Generic;
using System;

public class DebugTweakPanel : MonoBehaviour {

    public UICamera camera;
    public UIDraggablePanel draggablePanel;
    public Transform draggableRoot;
    private Vector3 draggableDefaultPosition;
    public float draggableCenterPositionX = 420;
    public UILabel githubLog;
    public Transform levelSelector;
    public UILabel playerInfoLabel;
    public UISlider reelSpeedSlider;
    public UILabel reelSpeedLabel;
    private float minReelSpinSpeed = 0.5f;
    private float maxReelSpinSpeed = 4f;
    public UISlider timeScaleSlider;
    public UILabel timeScaleLabel;
    private float minTimeScale = 0.1f;
    private float maxTimeScale = 10f;

    private float updateDelay = 1f;

    private DragRigidbody dragRigidbody;
    private UICarousel carousel;

    public UISlider springTweakSlider, damperTweakSlider, dragTweakSlider, angularDragTweakSlider;

    public UILabel springTweakLabel;
    public UILabel damperTweakLabel;
    public UILabel dragTweakLabel;
    public UILabel angularDragTweakLabel;
    private float minDragTweak = 0.0f;
    private float maxDragTweak = 100f;
    private float _spring;
    private float _damper;
    private float _drag;
    private float _angularDrag;

    public UISlider carouselDamperSlider, carouselVCutoffSlider, carouselVSnapSlider, carouselSnapVSlider, carouselNonDragSpringSlider;

    public UILabel carouselDamperLabel;
    public UILabel carouselVCutoffLabel;
    public UILabel carouselVSnapLabel;
    public UILabel carouselSnapVLabel;
    public UILabel carouselNonDragSpringLabel;

    public UILabel SeasonalSaleStatusLabel;

    private float _cDamper;
    private float _vCutOff;
    private float _VSnap;
    private float _SnapV;
    private float _nonDrag;

    public GameObject cancelBG;

    private static DebugTweakPanel _instance;

    public static DebugTweakPanel Instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType(typeof(DebugTweakPanel)) as DebugTweakPanel;
            }
            return _instance;
        }
    }

    private bool doubleUpBool = false;
    public UIPanel DebugLanguageSelector;
    [Header("Auto Show On Company Devices")]
    public bool autoShowInLobby;
    public bool autoShowInGame;

    [SerializeField]
    private GameObject exitingAppWindow;
    [SerializeField]
    private UILabel exitingAppLabel;

    void Awake() {
        if(_instance == null) {
            _instance = this;
        }
        if(!AllowedDevices.CompanyDevice() && !Application.isEditor) {
            NGUITools.SetActiveSelf(gameObject, false);
        }

        NGUITools.SetActive(levelSelector.gameObject, false);
        NGUITools.SetActive(cancelBG, false);
        UIEventListener.Get(cancelBG.gameObject).onClick += CancelBGOnClick;

        NGUITools.SetActive(draggablePanel.gameObject, false);

        var gitSummary = string.Empty;
        // read latest git log entry
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_WEBPLAYER || UNITY_WEBGL || UNITY_WINDOWS || UNITY_BLACKBERRY || UNITY_WSA || UNITY_WP8_1
        gitSummary = string.Format("UnityEngine.Application.version: {0}", UnityEngine.Application.version);
#elif UNITY_ANDROID
        AndroidJavaClass cls = new AndroidJavaClass("com.pririto.helpers.ActivityHelper");
        AndroidJavaObject instance = cls.CallStatic<AndroidJavaObject>("instance");
        gitSummary = instance.Call<string>("getGitHubLog");
#else
        gitSummary = string.Format("UnityEngine.Application.version: {0}", UnityEngine.Application.version);
#endif
        githubLog.text = gitSummary;
    }

    void Start() {
        InitializeDragSliders();
        InitializeCarouselSliders();
        draggableDefaultPosition = draggableRoot.localPosition;
        InitReelSlider();
        InitTimeScaleSlider();

        if(AllowedDevices.CompanyDevice()) {
            if(autoShowInLobby) {
                ShowDebugTweakPanel(Game.currentScene == Game.GameScenes.mainMenu);
            }

            if(autoShowInGame) {
                ShowDebugTweakPanel(Game.currentScene == Game.GameScenes.game);
            }
        }
    }

    void Update() {
        if(Application.isEditor) {
            if(Input.GetKeyDown(KeyCode.BackQuote)) {
                ShowLevelSelector(!levelSelector.gameObject.activeSelf);
            }

            if(Input.GetKeyDown(KeyCode.L)) {
                NextLanguage();
            }
        }

        updateDelay -= Time.deltaTime;
        if(updateDelay < 0) {
            refreshPlayerInfo();
            updateDelay = 1f;
        }
    }

    public void CancelBGOnClick(GameObject sender) {
        ResetWindowPosition();
    }

    public void ShowLevelSelector() {
        ShowLevelSelector(true);
    }

    public void ShowLevelSelector(bool state) {
        if(state) {
            NGUITools.SetActive(camera.gameObject, true);
        }
        NGUITools.SetActive(levelSelector.gameObject, state);
    }

    public void ShowDebugTweakPanel(bool state) {
        if(state) {
            NGUITools.SetActive(draggableRoot.gameObject, state);
            NGUITools.SetActive(camera.gameObject, state);
        }
        if(!state) {
            ResetWindowPosition();
        }
    }

    public void ShowLanguageSelector(bool state) {
        NGUITools.SetActive(DebugLanguageSelector.gameObject, state);
    }

    public void CenterWindowPosition() {
        ShowDebugTweakPanel(true);
        NGUITools.SetActive(draggablePanel.gameObject, true);
        NGUITools.SetActive(cancelBG, true);
        draggableRoot.localPosition = new Vector3(draggableCenterPositionX, draggableDefaultPosition.y, draggableDefaultPosition.z);
    }

    private void ResetWindowPosition() {
        NGUITools.SetActive(cancelBG, false);
        draggableRoot.localPosition = draggableDefaultPosition;
        CancelInvoke("HideContents");
        Invoke("HideContents", 0.2f);
    }

    private void HideContents() {
        NGUITools.SetActive(draggablePanel.gameObject, false);
    }

    void OnResetPlayerButtonClicked() {
        DebugGame.ResetPlayer();
        ResetWindowPosition();
        StartCoroutine(ExitApp());
    }

    IEnumerator<WaitForSeconds> ExitApp() {
        NGUITools.SetActive(exitingAppWindow, true);
        exitingAppLabel.text = "Exiting App in... 3";
        yield return new WaitForSeconds(1f);
        exitingAppLabel.text = "Exiting App in... 2";
        yield return new WaitForSeconds(1f);
        exitingAppLabel.text = "Exiting App in... 1";
        yield return new WaitForSeconds(1f);
        exitingAppLabel.text = "Exiting App in... 0";
        Application.Quit();
    }

    void OnResetFreePurchaseButtonClicked() {
        PlayerPrefs.SetInt("player_got_free_item", 0);
        App.Player.TotalPurchase = 0;
        StoreViewUI.GetInstance().RefreshTabs();
    }

    void OnResetVipLevelButtonClicked() {
        App.Player.VipPoints = 0;
        App.Player.SaveState();
        StoreViewUI.GetInstance().RefreshTabs();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
    }

    void OnLevelDownButtonClicked() {
        App.Player.level -= 1;
        App.Player.SaveState();
        Economy.setLevel(App.Player.level);
        PlayerScore.Instance.UpdatePlayerLevelText();
        BonusPerk.Refresh();
        NotificationCenter.DefaultCenter.PostNotification(this, "OnLevelUp");
        NotificationCenter.DefaultCenter.PostNotification(this, "OnDataReady");
    }

    void OnLevelUpButtonClicked() {
        App.Player.level += 1;
        App.Player.SaveState();
        // update plugin so it knows our new level
        Economy.setLevel(App.Player.level);
        PlayerScore.Instance.UpdatePlayerLevelText();
        BonusPerk.Refresh();

        if(MapHandler.Instance != null) {
            MapHandler.Instance.HandleHackedLevelUp();
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnLevelUp");
        NotificationCenter.DefaultCenter.PostNotification(this, "OnDataReady");
    }

    void OnMinus50PercentButtonClicked() {
        decimal credits = System.Math.Truncate((App.Player.credits / 2 / SlotsEngine.Instance.machine.betBaseMult)) * SlotsEngine.Instance.machine.betBaseMult;
        PlayerScore.Instance.SetCredits(credits);
        // refresh coin balance area
        App.Player.SaveState();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
    }

    void OnPlus50PercentButtonClicked() {
        decimal credits = System.Math.Truncate((App.Player.credits * 1.5m / SlotsEngine.Instance.machine.betBaseMult)) * SlotsEngine.Instance.machine.betBaseMult;
        PlayerScore.Instance.SetCredits(credits);
        // refresh coin balance area
        App.Player.SaveState();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
    }

    void OnSetInitCreditsButtonClicked() {
        PlayerScore.Instance.SetCredits(Economy.initialCredits);
        // refresh coin balance area
        App.Player.SaveState();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
    }

    void OnIncCurrentBetCreditsButtonClicked() {
        PlayerScore.Instance.SetCredits(App.Player.credits + SlotsEngine.Instance.machine.currentPlayPrice);
        // refresh coin balance area
        App.Player.SaveState();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
    }

    void OnIncCurrentBetX10CreditsButtonClicked() {
        PlayerScore.Instance.SetCredits(App.Player.credits + (SlotsEngine.Instance.machine.currentPlayPrice * 10));
        // refresh coin balance area
        App.Player.SaveState();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
    }

    void OnDecCurrentBetCreditsButtonClicked() {
        PlayerScore.Instance.SetCredits(System.Math.Max(App.Player.credits - SlotsEngine.Instance.machine.currentPlayPrice, 0));
        // refresh coin balance area
        App.Player.SaveState();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
    }

    void OnSetReturningUserButtonClicked() {
        DateTime lastSessionTime = DateTime.UtcNow.AddDays(-8);
        App.Player.lastLoad = lastSessionTime;
        PlayerPrefs.SetString("player_last_login", lastSessionTime.ToString());
        SlotsRNGGod.setReturningUser(DateTime.UtcNow - lastSessionTime);

        refreshPlayerInfo();
    }

    void OnSetEarlySessionButtonClicked() {
        DateTime lastSessionTime = DateTime.UtcNow.AddHours(-5);
        PlayerPrefs.SetString("player_last_session", lastSessionTime.ToString());
        SlotsRNGGod.setPlayerSession();

        refreshPlayerInfo();
    }

    void OnAddEngagementDayButtonClicked() {
        SlotsRNGGod.debugAddDayForEngagement();

        refreshPlayerInfo();
    }

    void OnSpeedUpTourneysButtonClicked() {
        if(BYOCTournamentManager.Instance == null)
            return;

        BYOCTournamentManager.Instance.debugSpeedUpTourneys();
    }

    private void refreshPlayerInfo() {
        if(playerInfoLabel == null)
            return;

        string statusString = "last load: ";
        TimeSpan timeSinceLoad = DateTime.UtcNow - App.Player.lastLoad;

        if(timeSinceLoad.Days > 0) {
            statusString += timeSinceLoad.Days + " days ago\n";
        } else if(timeSinceLoad.Hours > 0) {
            statusString += timeSinceLoad.Hours + " hours ago\n";
        } else if(timeSinceLoad.Minutes > 0) {
            statusString += timeSinceLoad.Minutes + " minutes ago\n";
        } else {
            statusString += timeSinceLoad.Seconds + " seconds ago\n";
        }

        statusString += "RNG boosted spins: " + (SlotsRNGGod.boostedSpins + SlotsRNGGod.luckySpins) + "\n";
        statusString += "early session spins: " + SlotsRNGGod.earlySessionSpins + "\n";
        statusString += "next bonus wheel boosted? " + (SlotsRNGGod.returningUserBonusWheelBoost ? "yes" : "no") + "\n";
        statusString += "engagement spins " + SlotsRNGGod.engagementRating + "/60\n";
        statusString += "engagement incentive day " + SlotsRNGGod.incentiveDay + "\n";
        statusString += "  force big win: " + (SlotsRNGGod.engagementBigWin ? "yes" : "no") + "\n";
        statusString += "  force wheel jackpot: " + (SlotsRNGGod.engagementWheelJackpot ? "yes" : "no") + "\n";
        statusString += "  force 10x freespin: " + (SlotsRNGGod.engagement10XFreespin ? "yes" : "no") + "\n";
        statusString += "  give 60 ftux spins: " + (SlotsRNGGod.boostedSpins == 60 ? "yes" : "no");

        playerInfoLabel.text = statusString;
    }

    void OnResetDailyGoalButtonClicked() {
        DailyGoalsManager.Instance.QAHACKNewDay();
        OtherWindowsManager.Instance.ClearQueueAndDisableCurrentWindow();
        ConnectionlessPopupManager.EnableWindow<DailyGoalsWindow>(PopupWindowLoader.PopupWindow.DAILYGOALS, true);
    }

    void OnRandomDailyGoalButtonClicked() {
        DailyGoalsManager.Instance.QAHACKNextGoals();
        OtherWindowsManager.Instance.ClearQueueAndDisableCurrentWindow();
        ConnectionlessPopupManager.EnableWindow<DailyGoalsWindow>(PopupWindowLoader.PopupWindow.DAILYGOALS, true);
    }

    void OnFinishDailyGoalButtonClicked() {
        DailyGoalsManager.Instance.QAHACKCompleteARandomGoal();
    }

    void InitReelSlider() {
        float reelSpeedRange = maxReelSpinSpeed - minReelSpinSpeed;
    }

    void ReelSpeedSliderChange() {
        float reelSpeedRange = maxReelSpinSpeed - minReelSpinSpeed;
        float reelSpinSpeed = reelSpeedSlider.sliderValue * reelSpeedRange + minReelSpinSpeed;
        reelSpeedLabel.text = reelSpinSpeed.ToString("0.00");
    }

    void InitializeDragSliders() {
        dragRigidbody = (DragRigidbody)FindObjectOfType(typeof(DragRigidbody));
        if(dragRigidbody == null) return;

        _spring = dragRigidbody.spring;
        _damper = dragRigidbody.damper;
        _drag = dragRigidbody.drag;
        _angularDrag = dragRigidbody.angularDrag;

        springTweakSlider.sliderValue = dragRigidbody.spring / maxDragTweak;
        damperTweakSlider.sliderValue = dragRigidbody.damper / maxDragTweak;
        dragTweakSlider.sliderValue = dragRigidbody.drag / maxDragTweak;
        angularDragTweakSlider.sliderValue = dragRigidbody.angularDrag / maxDragTweak;

        springTweakLabel.text = dragRigidbody.spring.ToString();
        damperTweakLabel.text = dragRigidbody.damper.ToString();
        dragTweakLabel.text = dragRigidbody.drag.ToString();
        angularDragTweakLabel.text = dragRigidbody.angularDrag.ToString();
    }

    void OnSpringSliderChange() {
        if(dragRigidbody == null) return;
        float amt = (springTweakSlider.sliderValue * maxDragTweak);
        dragRigidbody.spring = amt;
        springTweakLabel.text = amt.ToString();
    }

    void OnDamperSliderChange() {
        if(dragRigidbody == null) return;
        float amt = (damperTweakSlider.sliderValue * maxDragTweak);
        dragRigidbody.damper = amt;
        damperTweakLabel.text = amt.ToString();
    }

    void OnDragSliderChange() {
        if(dragRigidbody == null) return;
        float amt = (dragTweakSlider.sliderValue * maxDragTweak);
        dragRigidbody.drag = amt;
        dragTweakLabel.text = amt.ToString();
    }

    void OnAngularDragSliderChange() {
        if(dragRigidbody == null) return;
        float amt = (angularDragTweakSlider.sliderValue * maxDragTweak);
        dragRigidbody.angularDrag = amt;
        angularDragTweakLabel.text = amt.ToString();
    }

    void ResetDragTweaks() {
        springTweakSlider.sliderValue = _spring / maxDragTweak;
        damperTweakSlider.sliderValue = _damper / maxDragTweak;
        dragTweakSlider.sliderValue = _drag / maxDragTweak;
        angularDragTweakSlider.sliderValue = _angularDrag / maxDragTweak;

        OnSpringSliderChange();
        OnDamperSliderChange();
        OnDragSliderChange();
        OnAngularDragSliderChange();
    }

    // Carousel Sliders

    void InitializeCarouselSliders() {
        carousel = (UICarousel)FindObjectOfType(typeof(UICarousel));
        if(carousel == null) return;

        _cDamper = carousel.hingeJoint.spring.damper;
        _vCutOff = carousel.springCutOffVelocity;
        _VSnap = carousel.springSnapAtVelocity;
        _SnapV = carousel.springSnapVelocity;
        _nonDrag = carousel.nonDragSpringStrength;

        carouselDamperSlider.sliderValue = carousel.hingeJoint.spring.damper / maxDragTweak;
        carouselVCutoffSlider.sliderValue = carousel.springCutOffVelocity / maxDragTweak;
        carouselVSnapSlider.sliderValue = carousel.springSnapAtVelocity / maxDragTweak;
        carouselSnapVSlider.sliderValue = carousel.springSnapVelocity / maxDragTweak;
        carouselNonDragSpringSlider.sliderValue = carousel.nonDragSpringStrength / maxDragTweak;

        carouselDamperLabel.text = carousel.hingeJoint.spring.damper.ToString();
        carouselVCutoffLabel.text = carousel.springCutOffVelocity.ToString();
        carouselVSnapLabel.text = carousel.springSnapAtVelocity.ToString();
        carouselSnapVLabel.text = carousel.springSnapVelocity.ToString();
        carouselNonDragSpringLabel.text = carousel.nonDragSpringStrength.ToString();
    }

    void OnCarouselDampChange() {
        if(carousel == null) return;
        float amt = (carouselDamperSlider.sliderValue * maxDragTweak);
        JointSpring spring = carousel.hingeJoint.spring;
        spring.damper = amt;
        carousel.hingeJoint.spring = spring;
        carouselDamperLabel.text = amt.ToString();
    }

    void OnCarouselVCutOffChange() {
        if(carousel == null) return;
        float amt = (carouselVCutoffSlider.sliderValue * maxDragTweak);
        carousel.springCutOffVelocity = amt;
        carouselVCutoffLabel.text = amt.ToString();
    }

    void OnCarouselVSnapChange() {
        if(carousel == null) return;
        float amt = (carouselVSnapSlider.sliderValue * maxDragTweak);
        carousel.springSnapAtVelocity = amt;
        carouselVSnapLabel.text = amt.ToString();
    }

    void OnCarouselSnapVChange() {
        if(carousel == null) return;
        float amt = (carouselSnapVSlider.sliderValue * maxDragTweak);
        carousel.springSnapVelocity = amt;
        carouselSnapVLabel.text = amt.ToString();
    }

    void OnCarouselNonDragSpringChange() {
        if(carousel == null) return;
        float amt = (carouselNonDragSpringSlider.sliderValue * maxDragTweak);
        carousel.nonDragSpringStrength = amt;
        carouselNonDragSpringLabel.text = amt.ToString();
    }

    void ResetCarouselTweaks() {
        carouselDamperSlider.sliderValue = _cDamper / maxDragTweak;
        carouselVCutoffSlider.sliderValue = _vCutOff / maxDragTweak;
        carouselVSnapSlider.sliderValue = _VSnap / maxDragTweak;
        carouselSnapVSlider.sliderValue = _SnapV / maxDragTweak;
        carouselNonDragSpringSlider.sliderValue = _nonDrag / maxDragTweak;

        OnCarouselDampChange();
        OnCarouselVCutOffChange();
        OnCarouselVSnapChange();
        OnCarouselSnapVChange();
        OnCarouselNonDragSpringChange();
    }

    void OnUseMotionBlurChecked(bool state) {
    }

    //Debug editor button component functions

    public void AdjustCredits(GameObject sender) {
        float amt = 0f;
        float.TryParse(sender.name, out amt);
        if(amt > 0) {
            PlayerScore.Instance.AddCredits((decimal)amt, 0);
        } else if(amt < 0) {
            PlayerScore.Instance.RemoveCredits((decimal)Mathf.Abs(amt));
        }

        Debug.Log(sender.name);
    }

    public void ShowButtonLevelLoaderDebuggers() {
        Debug.Log("Button Level Loaders no longer exist!");
    }

    public void ResetBonusCollect() {
        Debug.Log("Reseting bonus collect (last_daily_credits)");
        if(App.Player == null) {
            Debug.LogError("App.Player is null");
            return;
        }
        BonusWheelManager.HardReset();
        DailyTreasureManager.HardReset();
        BonusCollect.HardReset();
        MoreGamesBonusManager.HardReset();

        LoginManager.TryShowLogin();
    }

    public void ResetMachineLevels() {
        MachineLeveling machineLeveling = InstantiatorManager.GetInstanceOfType("MachineLeveling") as MachineLeveling;
        if(machineLeveling != null)
            machineLeveling.resetAllMachines();
    }

    public void IncreaseMachineLevel() {
        MachineLeveling machineLeveling = InstantiatorManager.GetInstanceOfType("MachineLeveling") as MachineLeveling;
        if(machineLeveling)
            machineLeveling.increaseMachineLevel();
    }

    public void DecreaseMachineLevel() {
        MachineLeveling machineLeveling = InstantiatorManager.GetInstanceOfType("MachineLeveling") as MachineLeveling;
        if(machineLeveling)
            machineLeveling.decreaseMachineLevel();
    }

    public void ResetQueensFavor() {
        QueensFavorManager.Instance.ResetFavor();
        Debug.Log("Reseting queen's Favor");
    }

    private int timesCalled = 0;

    public void ToggleDoubleUpCheat() {
        if(timesCalled++ < 1) {
            return;
        }

        Game.DubZilch.CheatToggle();
    }

    public void QueensAddWin() {
        QueensFavorManager.Instance.Gain50PercentProgress();
    }

    public void QueensSubtractSpin() {
        QueensFavorManager.Instance.Charge75PercentSpins();
    }

    public void DebugBackend() {
        Debug.Log("Debug Backend (SlotsApp)");

        DebugBackend debugBackend = FindObjectOfType(typeof(DebugBackend)) as DebugBackend;
        if(debugBackend == null) {
            debugBackend = gameObject.AddComponent<DebugBackend>();
        }
        if(debugBackend != null) {
            debugBackend.activate = true;
        }
    }

    private void DebugEvents() {
        Debug.Log("Debug Events");

        AuditTracker auditTracker = FindObjectOfType(typeof(AuditTracker)) as AuditTracker;
        if(auditTracker == null) {
            GameObject go = new GameObject();
            go.AddComponent<AuditTracker>();
            auditTracker = go.GetComponent<AuditTracker>();
        }
        if(auditTracker != null) {
            auditTracker.activate = true;
        }
    }

    void OnLevelSelectButtonClicked() {
        ShowLevelSelector(true);
        ShowDebugTweakPanel(false);
    }

    void OnLanguageSelectButtonClicked() {
        ShowLanguageSelector(true);
        ShowDebugTweakPanel(false);
    }

    void OnDebugTweakPanelDontShowClicked() {
        DebugTweakPanelInstantiator debugTweakPanelInstantiator = FindObjectOfType<DebugTweakPanelInstantiator>();
        if(debugTweakPanelInstantiator) {
            debugTweakPanelInstantiator.DontShow(true);
        }
    }

    private bool scratcherIterationToggle = false;

    void NextLanguage() {
        int nextLanguage = 0;

        for(int i = 0; i < Localization.instance.languages.Length; i++) {
            if(Localization.instance.languages[i].name == Localization.instance.currentLanguage) {
                nextLanguage = i + 1;
            }
        }

        Localization.instance.currentLanguage = Localization.instance.languages[nextLanguage % Localization.instance.languages.Length].name;

        Debug.Log("Set Language to " + Localization.instance.currentLanguage);
    }

    void ResetDailyGoals() {
        DailyGoalsManager.Instance.QAHACKNextGoals();
        OtherWindowsManager.Instance.ClearQueueAndDisableCurrentWindow();
        ConnectionlessPopupManager.EnableWindow<DailyGoalsWindow>(PopupWindowLoader.PopupWindow.DAILYGOALS, true);
    }

    void ResetLTPerks() {
        if(DefaultHandler<TimedSalesHandler>.Instance == null)
            return;

        DefaultHandler<TimedSalesHandler>.Instance.QAHACK_resetAllLTO();
    }

    public void ToggleScratcherIteration() {
        scratcherIterationToggle = !scratcherIterationToggle;
        ScratchCardHandler.toggleIter = scratcherIterationToggle;
    }

    void InitTimeScaleSlider() {
        float timeScaleRange = maxTimeScale - minTimeScale;
        timeScaleSlider.sliderValue = (Time.timeScale - minTimeScale) / timeScaleRange;
    }

    void TimeScaleSliderChange() {
        float timeScaleRange = maxTimeScale - minTimeScale;
        float timeScale = timeScaleSlider.sliderValue * timeScaleRange + minTimeScale;
        if(timeScale > 0.9f && timeScale < 1.1f) {
            timeScale = 1;
            timeScaleSlider.sliderValue = (timeScale - minTimeScale) / timeScaleRange;
        }
        timeScaleLabel.text = timeScale.ToString("0.00");
        Time.timeScale = timeScale;
    }

    void ThreeMinutesSales() {
        if(DefaultHandler<SalesHandler>.Instance != null) {
            DefaultHandler<SalesHandler>.Instance.hackedTime = !DefaultHandler<SalesHandler>.Instance.hackedTime;
            DefaultHandler<SalesHandler>.Instance.Reset();
            SaleWindowManager.Instance.SaleExpired();
        }
    }

    void ProgressSale() {
        if(DefaultHandler<SalesHandler>.Instance != null) {
            if(!DefaultHandler<SalesHandler>.Instance.hackedProgression) {
                DefaultHandler<SalesHandler>.Instance.hackedProgression = true;
                DefaultHandler<SalesHandler>.Instance.hackedSale = 0;
            }

            DefaultHandler<SalesHandler>.Instance.Reset();
            SubscriptionWindow window = ConnectionlessPopupManager.GetWindow<SubscriptionWindow>();
            if(window.gameObject.activeSelf) {
                NGUITools.SetActive(window.gameObject, false);
            }
            SaleWindowManager.Instance.SaleExpired();
        }
    }

    void ActiveNextSeasonalSale() {
        if(DefaultHandler<SalesHandler>.Instance != null) {
        }
    }

    void CollectSubscription() {
        DefaultHandler<SubscriptionHandler>.Instance.ForceCollectWithServer();
    }

    void PostAllNotifications() {
        ScheduleNotificationManager.ScheduleHackedNotifications();
    }

    private void PurchaseNoAds() {
        PurchaseProxy.Purchase(App.Config.Key("noAdsUpgrade"));
    }

    private void PurchaseSecondJackpotWedge() {
        if(BonusWheelManager.Instance != null)
            PurchaseProxy.Purchase(SpinWheelPurchaseHandler.SpecialPurchases()[3]["id"].ToString());
    }

    void ResetMoreGamesClick() {
        Debug.LogWarning("CS: RESET MORE GAMES");
        MoreGamesBonusManager.HardReset();
    }

    private void ShowVIPRecognitionFriday() {
        var fridayInstance = FindObjectOfType<VipRecognitionFriday>();

        if(fridayInstance != null)
            fridayInstance.DebugHackShowFridayAward();
    }

    private void deleteTemporaryUnlockedMachineDates() {
        PlayerPrefs.SetString("PREFS_machineNameToTemporaryTestTime_Key", string.Empty);
        PlayerPrefs.Save();
        NotificationCenter.DefaultCenter.PostNotification(this, "OnDataReady");
    }

    private void deleteBigWinData() {
        PlayerPrefs.SetString("PREFS_BigWinCollectionsData_KEY", string.Empty);
        PlayerPrefs.Save();
        BigWinCollectionsManager.reloadData();
    }
}
