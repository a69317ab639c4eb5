using UnityEngine;

public class ErrorPopup : MonoBehaviour {
    public UILabel titleLabel;
    public UILabel messageLabel;
    public GameObject okButton;

    // The popup in the scene or its prefab in Resources; with neither the error goes to the log. The one
    // caller passes plain text, not keys.
    public static void ShowErrorPopup(string title, string message, bool showOkButton, bool isLocalizationKey) {
        ErrorPopup popup = ConnectionlessPopupManager.GetWindow<ErrorPopup>();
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
