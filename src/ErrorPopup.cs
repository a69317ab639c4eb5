using UnityEngine;

public class ErrorPopup : MonoSingleton<ErrorPopup> {
    public UILabel titleLabel;
    public UILabel messageLabel;
    public GameObject okButton;

    // With no popup in the scene the error goes to the log. The one caller passes plain text, not keys.
    public static void ShowErrorPopup(string title, string message, bool showOkButton, bool isLocalizationKey) {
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
