/*
 * Shows a dialog for a slot machine that has just been unlocked, together with the machine that
 * follows it. Awake hooks the play button, and OnEnable hides the buttons and the next-machine
 * group and shows the shine. SetGame then fills labels and images for both machines, using atlas
 * sprites or level-definition textures according to the current game's entry in gameSettings. When
 * the unlock animation ends, onUnlockedAniFinished reveals the close button, the next-machine
 * group and, if the level can be played now, the play button. Play starts a level transition, and
 * cancel clears the texture and hides the window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary>
/// New Machine Unlocked dialog for slots
///</summary>
public class MachineUnlockedShowNextWindow : MonoBehaviour
{
    /// <summary>
    /// Cache behind showInGames, filled from gameSettings on first read.
    /// </summary>
    private List<GlobalGameNames.GameNames> _showInGames;

    public UILabel dateLockLabel;
    public UILabel subtitleLabel;

    public UITexture gameTexture;

    // stuff for sprites
    public UISprite machineSprite;
    public UISprite machineTitleSprite;

    // For next game
    public GameObject nextMachineGroup;
    public UITexture nextGameTexture;
    // stuff for sprites
    public UISprite nextMachineSprite;
    public UISprite nextMachineTitleSprite;

    public UILabel nextMachineLevelLabel;

    public GameObject nextMachineAvailGroup;
    public GameObject nextMachineNoGroup;

    private string unlockedGame;

    private string nextGame;

    public GameObject playNowButton;
    public GameObject closeButton;

    public GameObject machineShine;

    // ゲーム個別に固有の設定をするパーツ
    [SerializeField]
    private List<GameMachineUnlockSettings> gameSettings = new List<GameMachineUnlockSettings>();

    /// <summary>
    /// Lists the game of each gameSettings entry. Once the cache is built, later edits to
    /// gameSettings are not picked up.
    /// </summary>
    private List<GlobalGameNames.GameNames> showInGames
    {
        get
        {
            if (_showInGames == null)
            {
                _showInGames = new List<GlobalGameNames.GameNames>();
                foreach (var set in gameSettings)
                {
                    _showInGames.Add(set.gameName);
                }
            }
            return _showInGames;
        }
    }

    public string gameName = "BibleSlots";

    private void Awake()
    {
        // Replaces the inspector default with the running game's name.
        gameName = SlotsApp.getGame().ToString();

        if (playNowButton != null)
        {
            UIEventListener.Get(playNowButton.gameObject).onClick += onPlayButtonClicked;
        }
    }

    // ゲームの固有の設定に情報を取り出します。
    GameMachineUnlockSettings GetGameSettings(GlobalGameNames.GameNames name)
    {
        // The first entry for the game wins if several share it. When none match, the error is
        // logged and null is returned.
        var result = gameSettings.FirstOrDefault(s => s.gameName == name);
        if (result == null)
        {
            Debug.LogError("Didn't find a game setting for " + name + " in machine unlock.");
        }
        return result;
    }

    void OnEnable()
    {
        // Resets the dialog to its pre-animation state each time it is shown, because
        // onUnlockedAniFinished turns these parts on.
        NGUITools.SetActive(playNowButton, false);
        NGUITools.SetActive(closeButton, false);
        NGUITools.SetActive(nextMachineGroup, false);
        NGUITools.SetActive(machineShine, true);
    }

    public bool EnabledInThisGame()
    {
        if (showInGames.Contains(SlotsApp.getGame()))
            return true;
        else
            return false;
    }

    public void SetGame(string gameName, string nextGameName)
    {
        this.unlockedGame = gameName;
        this.nextGame = nextGameName;

        // Setup labels
        LevelDefinition levelThatWasUnlocked = LevelManager.Instance.GetLevelDefinition(unlockedGame);
        // A null or empty next name means there is no following machine, and every later branch
        // treats that as "no next".
        LevelDefinition nextLevel = string.IsNullOrEmpty(this.nextGame) ? null : LevelManager.Instance.GetLevelDefinition(this.nextGame);

        if (levelThatWasUnlocked == null)
        {
            Debug.LogError("Could not find level definition " + unlockedGame);
            // Without a definition for the unlocked machine, nothing on the dialog is updated.
            return;
        }

        if (LevelManager.isMachineComingsoon(levelThatWasUnlocked))
        {
            NGUITools.SetActive(dateLockLabel.gameObject, true);
            // The date label is two localized phrases placed around the level's release date,
            // joined by spaces.
            dateLockLabel.text = Localization.Localize("come_back_on", string.Empty) + " " + levelThatWasUnlocked.releaseDate + " " + Localization.Localize("to_play_exclamation", string.Empty);
        }
        else
        {
            NGUITools.SetActive(dateLockLabel.gameObject, false);
            dateLockLabel.text = string.Empty;
        }

        if (nextLevel != null)
        {
            // lv.上げ | slot nextの部分
            nextMachineLevelLabel.text = string.Format(Localization.Localize("level_upper", "LEVEL {0}"), nextLevel.unlockLevel);
        }

        // slot gameの左側画像の分岐。
        GameMachineUnlockSettings currentGameSettings = GetGameSettings(SlotsApp.getGame());
        // Three cases follow: sprites from the theme's logo atlas, textures for both machines when
        // a next one exists, or only the unlocked machine's texture with the "no next" group
        // shown.
        if (currentGameSettings.useSprites)
        {
            NGUITools.SetActive(this.gameTexture.gameObject, false);
            NGUITools.SetActive(this.machineSprite.gameObject, true);
            NGUITools.SetActive(this.machineTitleSprite.gameObject, true);

            var logosAtlas = GameColorTheme.currentGameColorTheme.gameLogos;
            this.machineSprite.atlas = logosAtlas;
            this.machineTitleSprite.atlas = logosAtlas;
            this.machineSprite.spriteName = unlockedGame;
            // Sprite names follow the game name: a game named A uses sprite A and title sprite
            // A_title.
            this.machineTitleSprite.spriteName = unlockedGame + "_title";
            // One depth above the machine sprite keeps the title drawn on top of it.
            this.machineTitleSprite.depth = this.machineSprite.depth + 1;
            this.machineTitleSprite.MakePixelPerfect();

            // unlockしたnext-machineの情報を取り出して、表示をする。
            if (nextLevel != null)
            {
                // nextizeのmachineの中身を出現させる。
                NGUITools.SetActive(this.nextGameTexture.gameObject, false);
                NGUITools.SetActive(this.nextMachineSprite.gameObject, true);
                NGUITools.SetActive(this.nextMachineTitleSprite.gameObject, true);
                NGUITools.SetActive(this.nextMachineAvailGroup, true);
                NGUITools.SetActive(this.nextMachineNoGroup, false);
                
                var nextLogosAtlas = GameColorTheme.currentGameColorTheme.gameLogos;
                this.nextMachineSprite.atlas = nextLogosAtlas;
                this.nextMachineTitleSprite.atlas = nextLogosAtlas;
                this.nextMachineSprite.spriteName = nextGame;
                this.nextMachineTitleSprite.spriteName = nextGame + "_title";
                this.nextMachineTitleSprite.depth = this.nextMachineSprite.depth + 1;
                this.nextMachineTitleSprite.MakePixelPerfect();
            }
            else
            {
                // 次がないなら、nextMachineAvailが非アクティブだから、Noがアクティベートされる。
                NGUITools.SetActive(this.nextMachineAvailGroup, false);
                NGUITools.SetActive(this.nextMachineNoGroup, true);
            }
        }
        else if (nextLevel != null)
        {
            // 右側が実装されていない場合に使われるsettingです。
            NGUITools.SetActive(this.gameTexture.gameObject, true);
            NGUITools.SetActive(this.machineSprite.gameObject, false);
            NGUITools.SetActive(this.machineTitleSprite.gameObject, false);

            NGUITools.SetActive(this.nextGameTexture.gameObject, true);
            NGUITools.SetActive(this.nextMachineSprite.gameObject, false);
            NGUITools.SetActive(this.nextMachineTitleSprite.gameObject, false);

            // Both images come from each level definition's gameLogo through loadTexture.
            loadTexture(unlockedGame, gameTexture);
            loadTexture(nextGame, nextGameTexture);
        }
        else
        {
            loadTexture(unlockedGame, gameTexture);
            NGUITools.SetActive(this.nextMachineAvailGroup, false);
            NGUITools.SetActive(this.nextMachineNoGroup, true);
        }

        // The subtitle row appears only for languages other than English.
        if (Localization.instance.currentLanguage != "en")
        {
            ShowGameTitleSubtitle();
        }
        else
        {
            NGUITools.SetActive(subtitleLabel.transform.parent.gameObject, false);
        }
    }

    private void ShowGameTitleSubtitle()
    {
        // The game name is used as the localization key. When the result equals the key there is
        // no translation and the row stays hidden.
        subtitleLabel.text = Localization.Localize(unlockedGame, string.Empty);

        if (subtitleLabel.text == unlockedGame)
        {
            NGUITools.SetActive(subtitleLabel.transform.parent.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(subtitleLabel.transform.parent.gameObject, true);
            // Each call that shows a subtitle adds a TypewriterEffect to the label.
            subtitleLabel.gameObject.AddComponent<TypewriterEffect>();
        }
    }

    private void loadTexture(string unlockedGame, UITexture gTexture)
    {
        LevelDefinition levelDefinition = LevelManager.Instance.GetLevelDefinition(unlockedGame);
        // Unity's object test: a missing definition leaves the texture as it was.
        if (levelDefinition)
        {
            Texture tex = levelDefinition.gameLogo;
            if (!tex)
            {
                // The error is logged, but the texture is still assigned, so the image ends up
                // empty.
                Debug.LogError("No Game Logo in LevelDefinition " + levelDefinition.levelName);
            }
            gTexture.mainTexture = tex;
            gTexture.MakePixelPerfect();
        }
    }

    void OnFinished()
    {
        // Dropping the reference before UnloadUnusedAssets lets the unlocked machine's logo
        // texture be freed.
        gameTexture.mainTexture = null;
        Resources.UnloadUnusedAssets();
        NGUITools.SetActive(this.gameObject, false);
    }

    void onPlayButtonClicked(GameObject sender)
    {
        // No LevelManager exists when the game scene is started directly in the editor, so the
        // click then only logs.
        LevelManager levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        if (levelManager == null)
        {
            Debug.LogError("Cannot switch machines when starting the game scene in editor, start from the main menu first");
        }
        else
        {
            // Covers the slots screen, sets a 1.5 loading delay and switches the current level to
            // the unlocked machine. It then hides the spin controls and announces the coming load
            // with an empty Hashtable.
            MonoSingletonSelfGenerating<SlotsEngine>.Instance.AddOverlay();

            levelManager.loadLevelDelay = 1.5f;
            levelManager.SetCurrentLevel(unlockedGame, true);
            levelManager.StartTransitionToLevel();
            MonoSingleton<GameControlUI>.Instance.HideSpinControls();

            NotificationCenter.DefaultCenter.PostNotification(this, "OnLevelLoadingSoon", new System.Collections.Hashtable());
        }
    }

    void onCancelButtonClicked(GameObject sender)
    {
        OnFinished();
    }

    /// <summary>
    /// To unlock that new machine
    /// タッチ音 WindowOneShotAni animationのevent
    /// </summary>
    void onUnlockedAniFinished()
    {
        // Play appears only if the unlocked level is available right now, so a coming-soon machine
        // shows close alone.
        if (LevelManager.Instance.GetLevelDefinition(unlockedGame).IsAvailableRightNow)
        {
            NGUITools.SetActive(playNowButton, true);
        }
        else
        {
            NGUITools.SetActive(playNowButton, false);
        }
        
        NGUITools.SetActive(closeButton, true);
        NGUITools.SetActive(nextMachineGroup, true);
        NGUITools.SetActive(machineShine, false);
    }
}

/// <summary>
/// Per-game inspector entry: which game it applies to, whether the dialogs draw machines from atlas
/// sprites, and whether the title sprite is shown with them.
/// </summary>
[System.Serializable]
public class GameMachineUnlockSettings
{
    public GlobalGameNames.GameNames gameName;
    public bool useSprites;
    public bool useSpritesAndTitle = true;
}
