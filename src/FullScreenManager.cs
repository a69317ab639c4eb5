using UnityEngine;

// Full screen hides the game's HUD so a feature can take the whole screen.
public class FullScreenManager : MonoSingletonSelfGenerating<FullScreenManager> {
    public GameObject[] hudElements = new GameObject[0];

    private bool isFullScreen;

    public void ToggleFullScreen(bool fullScreen, bool force) {
        if (fullScreen == isFullScreen && !force)
            return;
        isFullScreen = fullScreen;
        foreach (GameObject hud in hudElements)
            NGUITools.SetActive(hud, !fullScreen);
    }
}
