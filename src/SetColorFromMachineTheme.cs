using UnityEngine;

public class SetColorFromMachineTheme : MonoBehaviour {
    public enum MachineColor {
        Buttons,
        Background
    }

    public MachineColor machineColor = MachineColor.Buttons;

    // Puts the chosen colour of the current level (the machine being played) on this object's widget.
    public void SetColor() {
        LevelDefinition level = LevelManager.CurrentLevel;
        UIWidget widget = GetComponent<UIWidget>();
        if (level == null || widget == null) {
            return;
        }
        widget.color = machineColor == MachineColor.Buttons ? level.buttons : level.background;
    }
}
