using UnityEngine;

// Full screen hides the game's HUD so a feature can take the whole screen.
public class FullScreenManager : MonoSingletonSelfGenerating<FullScreenManager> {
    public GameObject[] hudElements = new GameObject[0];

    public void ToggleFullScreen(bool fullScreen, bool force) {
        foreach (GameObject hud in hudElements)
            NGUITools.SetActive(hud, !fullScreen);
    }
}
