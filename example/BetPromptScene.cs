using UnityEngine;

/// <summary>
/// Builds in code what the scenes would hold: the game's core (the player's credits, LevelManager with
/// its machines, SlotsEngine) and the bet prompt screen with its five bet buttons.
/// </summary>
public class BetPromptScene {

    public static readonly string[] ButtonNames = { "bgOne", "bgTwo", "bgThree", "bgFour", "maxBetBg" };

    public LevelManager levelManager;
    public GameObject root;
    public BetPrompt prompt;
    public GameObject[] buttons = new GameObject[ButtonNames.Length];

    public BetPromptScene(decimal credits) {
        App.Player.credits = credits;

        levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        levelManager.levels = new LevelDefinition[] { Level("ReelsOne"), Level("ThunderBuffalo"), Level("Birthday") };
        new GameObject("SlotsEngine").AddComponent<SlotsEngine>();

        // The game screen's bet button, which the prompt copies into its panel.
        new GameObject("BetButton").tag = "BetButton";

        // Built inactive, as a scene loads: the fields are set before Awake and OnEnable run.
        root = new GameObject("BetPrompt");
        root.SetActive(false);
        GameObject panel = Child(root, "BetPanel");
        prompt = root.AddComponent<BetPrompt>();
        BetPromptUIHandler handler = root.AddComponent<BetPromptUIHandler>();
        handler.BetPanelInstance = panel;
        handler.go = buttons;
        for (int i = 0; i < ButtonNames.Length; i++) {
            buttons[i] = Child(root, ButtonNames[i]);
            buttons[i].AddComponent<BetBtnEvent>().RootObject = root;
            prompt.BetLabel[i] = Child(buttons[i], "Label").AddComponent<UILabel>();
        }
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
}
