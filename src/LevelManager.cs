using System;
using UnityEngine;

public class LevelManager : MonoSingleton<LevelManager> {

    public enum MiniGame {
        Stairway
    }

    private const string LastLevelKey = "last_level";

    // Raised after the level list has been rebuilt (release dates applied).
    public static event Action onRebuildLevelList;

    public static LevelDefinition CurrentLevel { get; private set; }

    public static string currentLevelName = string.Empty;

    public LevelDefinition[] levels = new LevelDefinition[0];

    // A timed machine stays hidden until its release is fewer than this many days away.
    public int daysBeforeReleaseIsShown = 7;

    // Seconds StartTransitionToLevel waits before the chosen level is loaded.
    public float loadLevelDelay = 0f;

    // Starts on the level remembered last time, else the first one.
    void Start() {
        RebuildLevelList();
        if (Array.IndexOf(levels, CurrentLevel) < 0) {
            LevelDefinition last = GetLevelDefinition(PlayerPrefs.GetString(LastLevelKey, string.Empty));
            SetCurrentLevel(last != null ? last.levelName : (levels.Length > 0 ? levels[0].levelName : string.Empty), true);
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

    public static bool isMachineComingsoon(LevelDefinition level) {
        return level.isTimedRelease && DateTimeCheat.UtcNow < level.releaseDateTime;
    }

    // Chooses the level to play, and to start with next time (every caller asks to remember it).
    public void SetCurrentLevel(string levelName, bool remember) {
        CurrentLevel = GetLevelDefinition(levelName);
        currentLevelName = CurrentLevel != null ? CurrentLevel.levelName : string.Empty;
        PlayerPrefs.SetString(LastLevelKey, currentLevelName);
        PlayerPrefs.Save();
    }

    public void StartTransitionToLevel() {
        Invoke("LoadCurrentLevel", loadLevelDelay);
    }

    // Puts the current level's machine on the engine and lifts the transition overlay.
    private void LoadCurrentLevel() {
        SlotsEngine engine = SlotsEngine.Instance;
        if (CurrentLevel != null) {
            engine.machine.type = CurrentLevel.machineType;
        }
        engine.RemoveOverlay();
    }
}
