/*
 * Singleton hooks that hide the spin controls and show or hide the double-up button, both through
 * NGUI activation.
 */
using UnityEngine;

public class GameControlUI : MonoSingleton<GameControlUI> {
    public GameObject spinControls;
    public GameObject doubleUpButton;

    public void HideSpinControls() {
        NGUITools.SetActive(spinControls, false);
    }

    public void ToggleDoubleUpButton(bool show) {
        NGUITools.SetActive(doubleUpButton, show);
    }
}
