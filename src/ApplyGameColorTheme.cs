using UnityEngine;

// Puts the game's colour theme (GameColorTheme) for its setting on this object's sprite.
public class ApplyGameColorTheme : MonoBehaviour {
    public GameColorTheme.GameColorThemeSettings colorSetting = GameColorTheme.GameColorThemeSettings.ButtonDefault;

    public void ApplyColorTheme() {
        GameColorTheme theme = GameColorTheme.currentGameColorTheme;
        if (theme != null) {
            GetComponent<UISprite>().color = theme.GetColor(colorSetting);
        }
    }
}
