/*
 * Popup that collects the player's email. The click listener lives from Awake to OnDestroy, not
 * just while the popup is enabled. Typing stores the text and hides the error. A click rejects
 * empty or malformed input, or else saves the address on the player, hides the popup, records the
 * challenge and asks the server handler to flush data when the API is reachable.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class EmailCollectionPopUp : MonoBehaviour
{
    [SerializeField]
    private UILabel errorMessageLabel;
    [SerializeField]
    private UILabel emailInputLabel;

    /// <summary>
    /// Starts empty, not null, so the Length check works before any input arrives.
    /// </summary>
    private string userEmail = string.Empty;

    public void Awake()
    {
        this.AddGlobalEventListener("OnClickUpdateMail", OnClickUpdateMail, 1);
    }

    public void OnEnable()
    {
        NGUITools.SetActive(errorMessageLabel.gameObject, false);
        // Only the label is reset here; userEmail keeps whatever was typed before.
        emailInputLabel.text = Localization.Localize("add_email_address", "Email Address");
    }

    public void OnEmailLabelInput(string input)
    {
        userEmail = input;
        NGUITools.SetActive(errorMessageLabel.gameObject, false);
    }

    public void OnClickUpdateMail(IEventObject obj)
    {
        // Empty and malformed input show the same error label.
        if (userEmail.Length == 0)
        {
            NGUITools.SetActive(errorMessageLabel.gameObject, true);
            return;
        }
        if (!isValidEmail(userEmail))
        {
            NGUITools.SetActive(errorMessageLabel.gameObject, true);
            return;
        }
        else
        {
            // The address is saved before the popup is deactivated.
            App.Player.Email = userEmail;
            App.Player.SaveState();

            NGUITools.SetActive(this.gameObject, false);

            //Log email subscription complete
            MonoSingletonSelfGenerating<ChallengeTracker>.Instance.EmailAdded();

            //Flush Player Properties
            if (App.ApiRequester.Reachable())
            {
                DefaultHandler<ServerHandler>.Instance.RequestDataFlush(false);
            }
        }
    }

    private bool isValidEmail(string email)
    {
        string pattern = "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z";
        var myRegex = new Regex(pattern, RegexOptions.IgnoreCase);
        return myRegex.IsMatch(email);
    }

    private void OnDestroy()
    {
        this.RemoveGlobalEventListener("OnClickUpdateMail", OnClickUpdateMail);
    }
}
