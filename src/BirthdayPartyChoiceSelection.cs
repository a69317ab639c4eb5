/*
 * A panel that lets the player pick one of several feature sets for the birthday slot machine.
 * Start localizes the header into both text meshes and hooks a click handler onto every choice
 * button and the random-pick button. Show resets the choice to -1 and opens the panel. A choice
 * click resolves the sender's list position, passes it to the machine's SelectFeatureSet, and
 * hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class BirthdayPartyChoiceSelection : MonoBehaviour
{
    public List<GameObject> choiceButtons;
    public UIButton randomPick;
    public EasyFontTextMesh chooseOneText;
    public EasyFontTextMesh glowChooseOneText;
    public int chosenIndex = -1;
    void Start()
    {
        string chooseString = Localization.Localize("choose_one", "CHOOSE ONE");
        chooseOneText.Text = chooseString;
        glowChooseOneText.Text = chooseString;
        for (int i = 0; i < choiceButtons.Count; i++)
        {
            UIEventListener.Get(choiceButtons[i].gameObject).onClick += onChoiceClicked;
        }
        UIEventListener.Get(randomPick.gameObject).onClick += onRandomPickClicked;
    }

    public void Show()
    {
        chosenIndex = -1;
        NGUITools.SetActive(this.gameObject, true);
    }

    void onChoiceClicked(GameObject sender)
    {
        // If the sender matches no button, chosenIndex keeps its earlier value, which is -1 after
        // Show.
        for (int i = 0; i < choiceButtons.Count; i++)
        {
            if (choiceButtons[i] == sender)
            {
                chosenIndex = i;
            }
        }
        BirthdaySlotMachine birthdayMachine = SlotsEngine.Instance.machine as BirthdaySlotMachine;
        birthdayMachine.SelectFeatureSet(chosenIndex);
        NGUITools.SetActive(this.gameObject, false);
    }

    /// <summary>
    /// Only hides the panel; SelectFeatureSet is not called here, and chosenIndex stays as it was.
    /// </summary>
    void onRandomPickClicked(GameObject sender)
    {
        NGUITools.SetActive(this.gameObject, false);
    }
}
