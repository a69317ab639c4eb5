/*
 * Raises, lowers or clears per-machine levels stored under a prefix plus the machine name, and
 * saves after each change. A machine with no stored level counts as level 1, and lowering never
 * goes below 1.
 */
using UnityEngine;

// Each machine has its own level, kept in PlayerPrefs; the current machine is the one being played.
public class MachineLeveling : MonoBehaviour {
    private const string KEY_PREFIX = "machine_level_";

    private static int GetMachineLevel(string machine) {
        return PlayerPrefs.GetInt(KEY_PREFIX + machine, 1);
    }

    public void increaseMachineLevel() {
        // With no current level the name is empty, so the bare prefix is used as the key.
        string machine = LevelManager.currentLevelName;
        PlayerPrefs.SetInt(KEY_PREFIX + machine, GetMachineLevel(machine) + 1);
        PlayerPrefs.Save();
    }

    public void decreaseMachineLevel() {
        string machine = LevelManager.currentLevelName;
        PlayerPrefs.SetInt(KEY_PREFIX + machine, System.Math.Max(1, GetMachineLevel(machine) - 1));
        PlayerPrefs.Save();
    }

    public void resetAllMachines() {
        // Deletes only the keys of machines now in the level list; levels stored under other names
        // stay.
        foreach (LevelDefinition level in LevelManager.Instance.levels)
            PlayerPrefs.DeleteKey(KEY_PREFIX + level.levelName);
        PlayerPrefs.Save();
    }
}
