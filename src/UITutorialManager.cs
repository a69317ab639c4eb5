public class UITutorialManager : MonoSingleton<UITutorialManager> {
    // True while the tutorial points the player at one control.
    public bool IsFocused;
}
