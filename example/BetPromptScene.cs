using UnityEngine;

/// <summary>
/// Builds in code what the scenes would hold: the game's core (the player's credits, LevelManager with
/// its machines, SlotsEngine) and the bet prompt screen: five bet buttons with their jackpot labels in
/// the five-bet layout, the four-bet layout, the locked max-bet button and its burn-away effects.
/// </summary>
public class BetPromptScene {

    public static readonly string[] ButtonNames = { "bgOne", "bgTwo", "bgThree", "bgFour", "maxBetBg" };

    public LevelManager levelManager;
    public GameObject root;
    public GameObject betButton;
    public BetPrompt prompt;
    public BetPromptJackpot jackpot;
    public BetPromptVIP vip;
    public BetDisplayMode displayMode;
    public BetPromptEffects effects;
    public GameObject[] buttons = new GameObject[ButtonNames.Length];

    public BetPromptScene(decimal credits, bool purchaserMode = true) {
        App.Player.credits = credits;

        levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        levelManager.levels = new LevelDefinition[] { Level("ReelsOne"), Level("ThunderBuffalo"), Level("Birthday") };
        new GameObject("SlotsEngine").AddComponent<SlotsEngine>();

        // The game screen's bet button, which the prompt copies into its panel.
        betButton = new GameObject("BetButton");
        betButton.tag = "BetButton";
        Themed(betButton);

        // Built inactive, as a scene loads: the fields are set before Awake and OnEnable run.
        root = new GameObject("BetPrompt");
        root.SetActive(false);
        GameObject panel = Child(root, "BetPanel");
        prompt = root.AddComponent<BetPrompt>();
        BetPromptUIHandler handler = root.AddComponent<BetPromptUIHandler>();
        handler.BetPanelInstance = panel;
        handler.go = buttons;
        jackpot = root.AddComponent<BetPromptJackpot>();
        displayMode = root.AddComponent<BetDisplayMode>();
        displayMode.isPurchaserMode = purchaserMode;
        displayMode.FiveBetsContainer = Child(root, "FiveBets");
        displayMode.FourBetsContainer = Child(root, "FourBets");
        displayMode.HighRollerJackpot = Child(root, "HighRollerJackpot");
        vip = root.AddComponent<BetPromptVIP>();
        vip.VIPLevelLabel = Child(root, "VIPLevel").AddComponent<UILabel>();
        for (int i = 0; i < ButtonNames.Length; i++) {
            buttons[i] = Themed(Child(displayMode.FiveBetsContainer, ButtonNames[i]));
            buttons[i].AddComponent<BetBtnEvent>().RootObject = root;
            prompt.BetLabel[i] = Child(buttons[i], "Label").AddComponent<UILabel>();
            jackpot.JackpotLabel[i] = Child(Child(buttons[i], "Jackpot"), "Amount").AddComponent<UILabel>();
            jackpot.NoJackpotLabel[i] = Child(buttons[i], "NoJackpot").AddComponent<UILabel>();
            jackpot.NoJackpotLabel[i].gameObject.SetActive(false);
        }
        displayMode.MaxBetButtonGO = buttons[4];
        displayMode.LockedButtonGO = Child(displayMode.FiveBetsContainer, "lockedBtn");

        effects = Child(root, "Effects").AddComponent<BetPromptEffects>();
        effects.btnScale = Tween<TweenScale>(displayMode.LockedButtonGO);
        effects.btnScale.to = Vector3.zero;
        effects.btnScale.eventReceiver = effects.gameObject;
        effects.btnScale.callWhenFinished = "EnableMaxBet";
        effects.MaxBetButton = buttons[4];
        TweenAlpha fade = Tween<TweenAlpha>(Child(displayMode.LockedButtonGO, "LockedText"));
        fade.gameObject.AddComponent<UILabel>();
        fade.to = 0f;
        effects.TweenAlphaGroup = new TweenAlpha[] { fade };
        effects.particleContainer = Child(effects.gameObject, "Particles");
        effects.particleContainer.SetActive(false);
        root.SetActive(true);
    }

    static LevelDefinition Level(string levelName) {
        LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
        level.levelName = levelName;
        level.name = levelName;
        return level;
    }

    static GameObject Child(GameObject parent, string name) {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // A button background that takes the machine's button colour.
    static GameObject Themed(GameObject go) {
        go.AddComponent<UISprite>();
        go.AddComponent<SetColorFromMachineTheme>();
        return go;
    }

    // Tweens wait, disabled, until played.
    static T Tween<T>(GameObject go) where T : UITweener {
        T tween = go.AddComponent<T>();
        tween.enabled = false;
        return tween;
    }
}
