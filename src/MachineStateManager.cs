using UnityEngine;

public class MachineStateManager : MonoSingleton<MachineStateManager> {

    /// <summary>
    /// True once the lobby's machines exist (from the first frame on); "OnMachinesCreated" is posted then.
    /// </summary>
    public bool MachinesCreated { get; private set; }

    private bool launchingAllowed = true;

    void Start() {
        MachinesCreated = true;
        NotificationCenter.DefaultCenter.PostNotification(this, "OnMachinesCreated");
    }

    public void AllowMachineLaunching(bool allow) {
        launchingAllowed = allow;
    }

    /// <summary>
    /// Launches the clicked machine when launching is allowed and the machine can be played now.
    /// </summary>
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
