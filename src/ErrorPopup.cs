using UnityEngine;

public class ErrorPopup : MonoSingleton<ErrorPopup> {
    public UILabel titleLabel;
    public UILabel messageLabel;
    public GameObject okButton;

    // With no popup in the scene the error goes to the log.
    public static void ShowErrorPopup(string title, string message, bool showOkButton, bool isLocalizationKey) {
        if (isLocalizationKey) {
            title = Localization.Localize(title, title);
            message = Localization.Localize(message, message);
        }
        ErrorPopup popup = Instance;
        if (popup == null) {
            Debug.LogError(title + ": " + message);
            return;
        }
        popup.titleLabel.text = title;
        popup.messageLabel.text = message;
        NGUITools.SetActive(popup.okButton, showOkButton);
        NGUITools.SetActive(popup.gameObject, true);
    }
}
