using System;
using UnityEngine;

public class LevelManager : MonoBehaviour {

    public enum MiniGame {
        Stairway
    }

    private const string LastLevelKey = "last_level";

    private static LevelManager instance;

    public static LevelManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<LevelManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Raised after the level list has been rebuilt (release dates applied).
    /// </summary>
    public static event Action onRebuildLevelList;

    public static LevelDefinition CurrentLevel { get; private set; }

    public static string currentLevelName = string.Empty;

    /// <summary>
    /// The machines, as the scene holds them.
    /// </summary>
    public LevelDefinition[] levels = new LevelDefinition[0];

    /// <summary>
    /// A timed machine stays hidden until its release is fewer than this many days away.
    /// </summary>
    public int daysBeforeReleaseIsShown = 7;

    /// <summary>
    /// Seconds StartTransitionToLevel waits before the chosen level is loaded.
    /// </summary>
    public float loadLevelDelay = 0f;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Starts on the level remembered last time, else the first one.
    /// </summary>
    void Start() {
        RebuildLevelList();
        if (Array.IndexOf(levels, CurrentLevel) < 0) {
            LevelDefinition last = GetLevelDefinition(PlayerPrefs.GetString(LastLevelKey, string.Empty));
            SetCurrentLevel(last != null ? last.levelName : (levels.Length > 0 ? levels[0].levelName : string.Empty), false);
        }
    }

    private void RebuildLevelList() {
        foreach (LevelDefinition level in levels) {
            level.SetupTimeDate();
        }
        if (onRebuildLevelList != null) {
            onRebuildLevelList();
        }
    }

    public static LevelDefinition getLevelDefinition(string levelName) {
        return Instance.GetLevelDefinition(levelName);
    }

    public LevelDefinition GetLevelDefinition(string levelName) {
        foreach (LevelDefinition level in levels) {
            if (level.levelName == levelName) {
                return level;
            }
        }
        return null;
    }

    /// <summary>
    /// A machine is coming soon while its timed release date is still ahead.
    /// </summary>
    public static bool isMachineComingsoon(LevelDefinition level) {
        return level.isTimedRelease && DateTimeCheat.UtcNow < level.releaseDateTime;
    }

    /// <summary>
    /// Chooses the level to play; remember keeps it as the level to start with next time.
    /// </summary>
    public void SetCurrentLevel(string levelName, bool remember) {
        CurrentLevel = GetLevelDefinition(levelName);
        currentLevelName = CurrentLevel != null ? CurrentLevel.levelName : string.Empty;
        if (remember) {
            PlayerPrefs.SetString(LastLevelKey, currentLevelName);
            PlayerPrefs.Save();
        }
    }

    public void StartTransitionToLevel() {
        Invoke("LoadCurrentLevel", loadLevelDelay);
    }

    /// <summary>
    /// Puts the current level's machine on the engine and lifts the transition overlay.
    /// </summary>
    private void LoadCurrentLevel() {
        SlotsEngine engine = SlotsEngine.Instance;
        if (CurrentLevel != null) {
            engine.machine.type = CurrentLevel.machineType;
        }
        engine.RemoveOverlay();
    }
}
