/*
 * Turns a bet-prompt button into a bet choice. Start maps the object's name to a slot index from 0
 * to 4. A click hides the panel clone through BetPromptUIHandler and, after a short delay, passes
 * that index to BetPrompt.SetBet.
 */
using UnityEngine;

public class BetBtnEvent: MonoBehaviour {

    int ButtonIndex;

    public GameObject RootObject;

    /// <summary>
    /// A name matching none of these leaves ButtonIndex at its default of 0, the lowest-bet slot.
    /// </summary>
    private void Start() {
        if (gameObject.name == "bgOne") {
            ButtonIndex = 0;
        }
        if (gameObject.name == "bgTwo") {
            ButtonIndex = 1;
        }
        if (gameObject.name == "bgThree") {
            ButtonIndex = 2;
        }
        if (gameObject.name == "bgFour") {
            ButtonIndex = 3;
        }
        if (gameObject.name == "maxBetBg")
        {
            ButtonIndex = 4;
        }

        

    }

    private void OnClick() {
        if (RootObject) {
            RootObject.GetComponent<BetPromptUIHandler>().DestroyBetPanelClone();            
            // SetBetAmt runs 0.2 seconds after the clone is hidden, so the bet change and prompt
            // close come after that step.
            Invoke("SetBetAmt", 0.2f);
        }
    }

    private void SetBetAmt() {
        RootObject.GetComponent<BetPrompt>().SetBet(ButtonIndex);

    }

}
