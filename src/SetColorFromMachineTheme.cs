using UnityEngine;

public class SetColorFromMachineTheme : MonoBehaviour {
    public GameColorTheme.GameColorThemeSettings colorSetting = GameColorTheme.GameColorThemeSettings.ButtonDefault;

    public void SetColor() {
        GameColorTheme theme = GameColorTheme.currentGameColorTheme;
        if (theme == null) {
            return;
        }
        UILabel label = GetComponent<UILabel>();
        if (label != null) {
            GameColorTheme.TextColorSetting text = theme.GetTextColorSetting(colorSetting);
            label.color = text.color;
            label.effectColor = text.effectColor;
        } else {
            GetComponent<UISprite>().color = theme.GetColor(colorSetting);
        }
    }
}
