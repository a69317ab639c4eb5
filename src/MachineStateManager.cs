/*
 * Gates the launch of a machine from the lobby. On its first frame it marks the machines as
 * created and posts that notification. A clicked machine's level then loads only when launching is
 * allowed and the level both exists and is available right now.
 */
using UnityEngine;

public class MachineStateManager : MonoSingleton<MachineStateManager> {

    // True once the lobby's machines exist (from the first frame on); "OnMachinesCreated" is posted then.
    public bool MachinesCreated { get; private set; }

    /// <summary>
    /// Starts true, so clicks launch machines until AllowMachineLaunching(false) is called.
    /// </summary>
    private bool launchingAllowed = true;

    void Start() {
        MachinesCreated = true;
        NotificationCenter.DefaultCenter.PostNotification(this, "OnMachinesCreated");
    }

    public void AllowMachineLaunching(bool allow) {
        launchingAllowed = allow;
    }

    public void HandleUnlockedMachineClicked(string machineName) {
        LevelDefinition level = LevelManager.Instance.GetLevelDefinition(machineName);
        if (!launchingAllowed || level == null || !level.IsAvailableRightNow) {
            return;
        }
        SlotsEngine.Instance.AddOverlay();
        LevelManager.Instance.SetCurrentLevel(machineName, true);
        LevelManager.Instance.StartTransitionToLevel();
    }
}
