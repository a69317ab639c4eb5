/*
 * Shows a dialog for a single newly unlocked slot machine. Awake hooks the play button, and
 * SetGame fills the dialog in one pass. It sets the play button from whether the level is
 * available now, the coming-soon date label, the machine image from atlas sprites or the level's
 * texture, and a localized subtitle outside English. There is no next-machine part and no
 * animation step, so nothing is reset on enable. Play starts the transition to the unlocked level,
 * and cancel clears the texture and hides the window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary>
/// New Machine Unlocked dialog for slots
///</summary>
public class NewMachineUnlockedWindow : MonoBehaviour
{
    private List<GlobalGameNames.GameNames> _showInGames;

    public UILabel dateLockLabel;
    public UILabel subtitleLabel;

    public UITexture gameTexture;

    // stuff for sprites
    public UISprite machineSprite;
    public UISprite machineTitleSprite;
    
    private string unlockedGame;

    public GameObject playNowButton;

    // ゲーム個別に固有の設定をするパーツ
    [SerializeField]
    private List<GameMachineUnlockSettings> gameSettings = new List<GameMachineUnlockSettings>();

    /// <summary>
    /// Built once from gameSettings on first read; later edits to the list are not reflected.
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
        gameName = SlotsApp.getGame().ToString();

        if (playNowButton != null)
        {
            UIEventListener.Get(playNowButton.gameObject).onClick += onPlayButtonClicked;
        }
    }

    // ゲームの固有の設定に情報を取り出します。
    GameMachineUnlockSettings GetGameSettings(GlobalGameNames.GameNames name)
    {
        // Returns the first matching entry; when none match, the error is logged and null is
        // returned.
        var result = gameSettings.FirstOrDefault(s => s.gameName == name);
        if (result == null)
        {
            Debug.LogError("Didn't find a game setting for " + name + " in machine unlock.");
        }
        return result;
    }

    void OnEnable()
    {
    }

    public bool EnabledInThisGame()
    {
        if (showInGames.Contains(SlotsApp.getGame()))
            return true;
        else
            return false;
    }

    public void SetGame(string gameName)
    {
        this.unlockedGame = gameName;
        
        LevelDefinition levelThatWasUnlocked = LevelManager.Instance.GetLevelDefinition(unlockedGame);
        
        if (levelThatWasUnlocked == null)
        {
            Debug.LogError("Could not find level definition " + unlockedGame);
            // Without a definition for the unlocked machine, the dialog keeps its previous
            // contents.
            return;
        }

        // A machine that is not yet available gets no play button.
        if (levelThatWasUnlocked.IsAvailableRightNow)
        {
            NGUITools.SetActive(playNowButton, true);
        }
        else
        {
            NGUITools.SetActive(playNowButton, false);
        }

        // Setup labels
        if (LevelManager.isMachineComingsoon(levelThatWasUnlocked))
        {
            NGUITools.SetActive(dateLockLabel.gameObject, true);
            dateLockLabel.text = Localization.Localize("come_back_on", string.Empty) + " " + levelThatWasUnlocked.releaseDate + " " + Localization.Localize("to_play_exclamation", string.Empty);
        }
        else
        {
            NGUITools.SetActive(dateLockLabel.gameObject, false);
            dateLockLabel.text = string.Empty;
        }

        // slot gameの左側画像の分岐。
        GameMachineUnlockSettings currentGameSettings = GetGameSettings(SlotsApp.getGame());
        if (currentGameSettings.useSprites)
        {
            NGUITools.SetActive(this.gameTexture.gameObject, false);
            NGUITools.SetActive(this.machineSprite.gameObject, true);
            // The title sprite follows useSpritesAndTitle, which defaults to true.
            NGUITools.SetActive(this.machineTitleSprite.gameObject, currentGameSettings.useSpritesAndTitle);

            var logosAtlas = GameColorTheme.currentGameColorTheme.gameLogos;
            this.machineSprite.atlas = logosAtlas;
            this.machineTitleSprite.atlas = logosAtlas;
            this.machineSprite.spriteName = unlockedGame;
            // A game named A uses sprites A and A_title, with the title drawn one depth above.
            this.machineTitleSprite.spriteName = unlockedGame + "_title";
            this.machineTitleSprite.depth = this.machineSprite.depth + 1;
            this.machineTitleSprite.MakePixelPerfect();
        }
        else
        {
            // 右側が実装されていない場合に使われるsettingです。
            NGUITools.SetActive(this.gameTexture.gameObject, true);
            NGUITools.SetActive(this.machineSprite.gameObject, false);
            NGUITools.SetActive(this.machineTitleSprite.gameObject, false);
            
            loadTexture(unlockedGame);
        }

        // English hides the subtitle row entirely.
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
        subtitleLabel.text = Localization.Localize(unlockedGame, string.Empty);

        // An unchanged result means the name has no translation, so the row is hidden.
        if (subtitleLabel.text == unlockedGame)
        {
            NGUITools.SetActive(subtitleLabel.transform.parent.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(subtitleLabel.transform.parent.gameObject, true);
            subtitleLabel.gameObject.AddComponent<TypewriterEffect>();
        }
    }

    private void loadTexture(string unlockedGame)
    {
        LevelDefinition levelDefinition = LevelManager.Instance.GetLevelDefinition(unlockedGame);
        // A missing definition leaves the texture as it was. A missing logo is logged but still
        // assigned.
        if (levelDefinition)
        {
            Texture tex = levelDefinition.gameLogo;
            if (!tex)
            {
                Debug.LogError("No Game Logo in LevelDefinition " + levelDefinition.levelName);
            }
            gameTexture.mainTexture = tex;
            gameTexture.MakePixelPerfect();
        }
    }

    void OnFinished()
    {
        // Dropping the reference before UnloadUnusedAssets lets the logo texture be freed.
        gameTexture.mainTexture = null;
        Resources.UnloadUnusedAssets();
        NGUITools.SetActive(this.gameObject, false);
    }

    void onPlayButtonClicked(GameObject sender)
    {
        // Started directly in the editor there is no LevelManager, and the click only logs.
        LevelManager levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        if (levelManager == null)
        {
            Debug.LogError("Cannot switch machines when starting the game scene in editor, start from the main menu first");
        }
        else
        {
            // Covers the slots screen, sets a 1.5 loading delay, switches to the unlocked level
            // and hides spin controls, then posts the loading notice.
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
}
