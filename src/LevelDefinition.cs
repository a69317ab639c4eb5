/*
 * Describes one slot machine level as an asset: art, layout, reel and motion-blur tuning, colors,
 * sounds, unlock level and release or expiry dates. SetupTimeDate parses the releaseDate and
 * expirationDate strings into DateTime fields and flags, and also sets the runtime-only enabled
 * flag. IsAvailableRightNow and IsStillLocked later read those flags, the player level and the
 * client version check in isVersionOK. SetupTimeDate therefore has to run before either property
 * gives a date-aware answer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class LevelDefinition : ScriptableObject 
{
  /// <summary>
  /// Also the base of backgroundSetName.
  /// </summary>
  public string levelName = string.Empty;         //the level name - used for finding our assets
  //optional - Actual Name of the machine when machine logo does not match the name of the level defintion. Include empty spaces and special characters. If this field is empty then use the levelName please.
  [Tooltip("Optional - Actual Name of the machine when machine logo does not match the name of the level defintion. Include empty spaces and special characters. If this field is empty then use the levelName please.")]
  public string displayName = string.Empty;      

  /// <summary>
  /// For example, levelName "Foo" gives "Foo_BG".
  /// </summary>
  public string backgroundSetName
  {
    get
    {
      return levelName + "_BG";
    }
  }

  /// <summary>
  /// Not serialized, so it is true each time the asset loads. SetupTimeDate may clear it, and
  /// IsAvailableRightNow rejects the level while it is false.
  /// </summary>
  [System.NonSerialized]
  public bool enabled = true;

  [Header("Machine Type")]
  public SlotMachine.MachineType machineType = SlotMachine.MachineType.ReelsOne;

  /// <summary>
  /// FormerlySerializedAs keeps values saved under the old field name, which is now the name of the
  /// property below.
  /// </summary>
  [Tooltip("Use special symbol FX when available in atlas (Animated text & symbol effect for BO, WI, SC, JP, etc)"), SerializeField]
  [FormerlySerializedAs("useSpecialSymbolFX")]
  private bool specialSymbolFX = true;
  /// <summary>
  /// True when the flag is set, or regardless of the flag while the running machine's type is
  /// ThunderBuffalo.
  /// </summary>
  public bool useSpecialSymbolFX
  {
    get
    {
      if (specialSymbolFX)
      {
        return true;
      }

      if (SlotsEngine.Instance.machine.type == SlotMachine.MachineType.ThunderBuffalo)
      {
        return true;
      }

      return false;
    }
  }

  public float price = 1.0f;                 //unlock price in MC
  public int unlockLevel = 50;               //unlock level for machine
  public ReelsManager.SpinStyle spinStyle = ReelsManager.SpinStyle.Staggered;

  [Tooltip("Height of one standard symbol sprite in the atlas")]
  public int symbolHeight = 200;
  [Tooltip("Width of one standard symbol sprite in the atlas")]
  public int symbolWidth = 200;
  [Tooltip("Vertical spacing between symbols")]
  public float symbolSpacing = 150f;
  [Tooltip("Horizontal spacing between reels")]
  public float gridColumnWidth = 0.584f;

  [Tooltip("Radius of the motion blur reel")]
  public float motionBlurRadius = 4.5f;

  [Tooltip("How many motion blur symbols to put on a reel, so it doesn't get too big if a reel has a large number of symbols")]
  public int motionBlurSymbolsCount = 40;

  
  public LevelManager.MiniGame miniGame = LevelManager.MiniGame.Stairway;
  public GameEvent.Type gameEventType = GameEvent.Type.WinningsTarget;
  public int jackpotSeed = 1234567;

  /// <summary>
  /// Per-symbol color overrides, read by GetSpecialSymbolColor.
  /// </summary>
  public List<SpecialSymbolColor> specialSymbolColors;

  [Serializable]
  public class SpecialSymbolColor
  {
    public string symbolName = "bo";
    public Color color = new Color(1, 0, 1, 1);
  }

  [Header("Atlas & Images")]
  public Texture gameLogo;
  public UIAtlas symbolsAtlas;
  public Texture loadScreen;
  public Texture backgroundTexture;

  [HideInInspector, SerializeField]
  public string symbolsAtlasPath;

  [HideInInspector, SerializeField]
  private string loadScreenPath;

  [HideInInspector, SerializeField]
  public string backgroundTexturePath;
  public bool hasPowerSpins = false;
  public bool isGameEvent = false;
  public bool progressiveJackPot = false;

  [Header("Content Settings")]
  public bool showInLobby = true;           //show the machine in the lobby/context menu. Currently used for releasing content in stages

  public bool highRollerEnabled = true;     //Enable or disable HighRoller

  [Header("Color & Theme")]
  public Color reelsBG = new Color(0.5f, 0.5f, 0.5f, 1);
  public Color reelColumn = new Color(1, 1, 1, 1);
  public Color background = new Color(0.1f, 0.35f, 1, 1);   //bluish/dark
  public Color buttons = new Color(0.03f, 1f, 0.57f, 1f);       //greenish
  public Color machineLevelColor = new Color(0.078f, 0.75f, 0.99f, 1); //blue-ish
  public Color spinButtonColor = new Color(1f, 0.04f, 0.04f);    //default red
  public float highlightBurstScale = 1.22f;

  //NGUI
  public Vector3 viewportTopLeft = Vector3.zero;
  public Vector3 viewportBottomRight = Vector3.zero;
  public ProgressiveJackpot jackpot;

  [Tooltip("Please consider symbol scale in your measurement for this number")]
  public float reelColumnBGWidth = 170f;
  [Tooltip("Please consider symbol scale in your measurement for this number")]
  public float reelColumnBGHeight = 1000f;
  
  [Tooltip("Optional background prefab, placed behind each reel")]
  public GameObject reelColumnBGPrefab;
  [Tooltip("Optional background prefab, loaded in by ActivateBackgroundBasedOnMachine")]
  public GameObject customBackgroundPrefab;
  [Tooltip("FX for Melty Reel sets")]
  public MeltyReelSymbolEffects meltyReelSymbolEffect;
  public MachineSoundSet soundSet;

  public bool useSymbolRankFrames;
  [Header("FX & Misc")]
  public float winBoxHeightScale = 1f;
  public float winBoxWidthScale = 1f;
  public float stopDelay = 0.018f;

  [Header("Scale of each symbol (scales uniformly)")]
  [Header("REEL DISPLAY CONFIG")]
  public float symbolScale = 1f;

  [HideInInspector]
  public bool isTimedRelease = false;
  [HideInInspector]
  public bool isLimitedTime = false;
  /// <summary>
  /// Parsed by SetupTimeDate. An empty string or "0" means there is no timed release.
  /// </summary>
  public string releaseDate = string.Empty;
  [HideInInspector]
  public DateTime releaseDateTime = DateTime.MinValue;
  public int bundleVersion = 1;

  /// <summary>
  /// Parsed by SetupTimeDate into expirationDateTime and isLimitedTime. An empty string or "0"
  /// means the level never expires.
  /// </summary>
  public string expirationDate;
  [HideInInspector]
  public DateTime expirationDateTime;

  public bool downloadOnly;

  /// <summary>
  /// Compared in isVersionOK against the second dot-separated part of the client version.
  /// </summary>
  public int minimumClientVersion;

  [HideInInspector]
  public bool isPlaceHolder = false;

  [SerializeField]
  private bool mustSendNotification = false;

  [Tooltip("When a scatter, star or special item is gotten, extend the spinning by this much time and play the star/scatter racer effect")]
  public float spinLongerTime = 1.66f;
  public float spinLongerIncrement = 0.75f;

  [Header("Motion Blur Settings")]
  public bool useMotionBlur = true;

  [Tooltip("Max limit of how far motionBlurScale can stretch the sprite horizontally. I recommend taking symbolScale into account when modifying this number to produce realistic results")]
  public float motionBlurWidth = 200f;

  [Tooltip("Max limit of how far motionBlurScale can stretch the sprite vertically. I recommend taking symbolScale into account when modifying this number to produce realistic results")]
  public float motionBlurHeight = 200f;

  public float motionBlurFadeOutSpeed = .02f;

  [Tooltip("(Optional) The sprite prefab that is displayed behind the SymbolSprite, uses sprite named 'Tile_Background' in the machine-specific symbol_atlas")]
  public GameObject backgroundTilePrefab;

  /// <summary>
  /// If no sound set is assigned, the shared "ReelSoundSet_Default" resource is loaded.
  /// </summary>
  void OnEnable()
  {
    if (soundSet == null)
    {
      soundSet = Resources.Load<MachineSoundSet>("ReelSoundSet_Default");
    }
  }

  /// <summary>
  /// Checks run in order and any failing check returns false: enabled, unlock level, release time,
  /// expiry, client version, placeholder, then game event.
  /// </summary>
  public bool IsAvailableRightNow
  {
    get
    {
      if (!enabled)
      {
        return false;
      }

      // The level requirement applies only in play mode.
      if (App.Player.level < unlockLevel && Application.isPlaying)
      {
        return false;
      }

      if (isTimedRelease)
      {
        // A negative difference means the release time is still ahead of DateTimeCheat.UtcNow.
        TimeSpan diff = DateTimeCheat.UtcNow - releaseDateTime;
        if (diff.TotalSeconds < 0)
        {
          return false; //not available yet
        }
      }

      if(isLimitedTime)
      {
        // A positive difference means the expiry time has already passed.
        TimeSpan diff = DateTimeCheat.UtcNow - expirationDateTime;
        if(diff.TotalSeconds > 0)
        {
          return false;
        }
      }

      if (!isVersionOK)
      {
        return false;
      }
        if (isPlaceHolder)
      {
        return false; //not available yet
      }

      // A game-event level is available only while an active event has the same type as
      // gameEventType. If no GameEventsManager instance exists, this check is skipped and the
      // level is available.
      if (isGameEvent && GameEventsManager.Instance != null)
      {
        for (int i = 0; i < GameEventsManager.Instance.getActiveEvents().Count; i++)
        {
            if (GameEventsManager.Instance.getActiveEvents()[i].type == gameEventType)
            {
                return true;
            }
        }

        return false; //not available
      }
      return true;
    }
  }

  /// <summary>
  /// Returns false for a level whose version check fails or that is a placeholder. Otherwise
  /// returns true while the player is under unlockLevel or fewer than 21 days have passed since
  /// releaseDateTime.
  /// </summary>
  public bool IsStillLocked
  {
    get
    {
      if(!isVersionOK)
      {
        return false;
      }

      if (isPlaceHolder)
      {
        return false; //not available yet
      }

      if (App.Player.level < unlockLevel)
      {
        return true;
      }

      // For example, a release 5 days ago gives 5 < 21, so the level counts as locked. After 21
      // days this test no longer applies.
      if ((DateTimeCheat.UtcNow - releaseDateTime).TotalDays < 21)
      {
        return true;
      }


      return false; //We only flag no as "new" when 21 days have passed
    }
  }

  /// <summary>
  /// Parse machine's config date from server for client release dates
  /// </summary>
  public void SetupTimeDate()
  {
    // Sets isTimedRelease and releaseDateTime. It also decides enabled by comparing the release
    // time with now. A string that cannot be parsed is logged and leaves the earlier values
    // unchanged.
    if (!string.IsNullOrEmpty(releaseDate) && !releaseDate.Equals("0"))
    {
      DateTime outDate;

      if (DateTime.TryParse(releaseDate, out outDate))
      {
        isTimedRelease = true;
        releaseDateTime = outDate;

        // On devices that AllowedDevices.CompanyDevice() accepts, "now" is shifted forward by
        // DateTimeCheat.Days.
        DateTime MachineReleaseTime = AllowedDevices.CompanyDevice() ? DateTime.UtcNow.AddDays(DateTimeCheat.Days) : DateTime.UtcNow;

        TimeSpan difference = releaseDateTime - MachineReleaseTime;

        // TimeSpan.Days truncates toward zero. For example, with daysBeforeReleaseIsShown 7, a
        // release 9.5 days ahead gives 9 and hides the level, while 6.9 days gives 6 and shows it.
        if (difference.Days >= LevelManager.Instance.daysBeforeReleaseIsShown)
        {
          enabled = false;
        }
        else
        {
          enabled = true;
        }
      }
      else
      {
        D.LogClientError("NA", "default", null, levelName + " could not parse release date: " + releaseDate);
      }
    }

    if (!string.IsNullOrEmpty(expirationDate) && !expirationDate.Equals("0"))
    {
      DateTime outDate = DateTime.MaxValue;

      // On success the level becomes limited-time, and IsAvailableRightNow rejects it after
      // expirationDateTime.
      if (DateTime.TryParse(expirationDate, out outDate))
      {
        isLimitedTime = true;
        expirationDateTime = outDate;
      }
      else
      {
        D.LogClientError("NA", "default", this, levelName , " could not parse expiration date: ", expirationDate);
      }
    }
  }

  /// <summary>
  /// Checks machine client version and returns true of the client version is greater than or equal to the version
  /// supported by the machine. Returns false if the applications client version is out dated
  /// </summary>
  public bool isVersionOK
  {
    // Always true in the editor. Elsewhere, for example, client version "1.12.3" gives 12, which
    // must be at least minimumClientVersion.
    get
    {
      if (Application.isEditor)
      {
        return true;
      }

      string[] versionNumbers = DeviceIdPlugin.GetClientVersion().Split('.');
      int majorVersion = int.Parse(versionNumbers[1]);
      if (majorVersion < minimumClientVersion)
      {
        return false;
      }

      return true;
    }
  }

  /// <summary>
  /// Retrieve the Color override value defined for the symbol if it exists. If nothing is defined for this symbol, return the default
  /// </summary>
  public Color GetSpecialSymbolColor(string symbolName, Color defaultColor)
  {
    // Linear scan in which the first entry whose name matches wins. If no entry matches, the
    // caller's default is returned.
    foreach (SpecialSymbolColor symbol in specialSymbolColors)
    {
      if (symbol.symbolName == symbolName)
      {
        return symbol.color;
      }
    }

    return defaultColor;
  }
}
