/*
 * Colors a button from the current game color theme according to its style. None or a missing
 * theme leaves the button unchanged. Secondary and Important pick their own theme setting, and any
 * other style uses the default button setting. That setting gives the background sprite's color
 * and the label's text and effect colors.
 */
using UnityEngine;

public class NiceButton : MonoBehaviour {
    public enum ButtonStyle {
        None,
        Default,
        Secondary,
        Important
    }

    public ButtonStyle buttonStyle = ButtonStyle.Default;
    public UILabel label;
    public UISprite background;

    public void UpdateColorTheme() {
        if (buttonStyle == ButtonStyle.None) {
            return;
        }
        GameColorTheme theme = GameColorTheme.currentGameColorTheme;
        if (theme == null) {
            return;
        }
        GameColorTheme.GameColorThemeSettings setting = GameColorTheme.GameColorThemeSettings.ButtonDefault;
        if (buttonStyle == ButtonStyle.Secondary) {
            setting = GameColorTheme.GameColorThemeSettings.ButtonSecondary;
        } else if (buttonStyle == ButtonStyle.Important) {
            setting = GameColorTheme.GameColorThemeSettings.ButtonImportant;
        }
        background.color = theme.GetColor(setting);
        GameColorTheme.TextColorSetting text = theme.GetTextColorSetting(setting);
        label.color = text.color;
        label.effectColor = text.effectColor;
    }
}
