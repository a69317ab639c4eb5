/*
 * Each time the prompt is enabled, shows the progressive jackpot for each bet slot. It looks up
 * the bet index that the sibling BetPrompt stored for each slot and reads the jackpot total for
 * that bet. Each slot then shows either the amount or its NoJackpotLabel.
 */
using UnityEngine;

public class BetPromptJackpot : MonoBehaviour {

    bool initialized = false;

    public UILabel[] JackpotLabel = new UILabel[5];
    public UILabel[] NoJackpotLabel = new UILabel[5];

    private void OnEnable(){ 
        CalculateJackpot();
    }

    void CalculateJackpot(){

        BetPrompt betPrompt = GetComponent<BetPrompt>();
        ProgressiveJackpot jackpot = new ProgressiveJackpot(0);
        
        // If the jackpot data is not ready, no label is touched and each keeps its previous state.
        initialized = jackpot.DataReady();
        decimal betAmount = 0;
        int indexCount = 0;

        if (initialized) {
            for (int i = 0; i < JackpotLabel.Length; i++) {
                if (JackpotLabel[i]) {
                    // The labels reflect whatever indices BetPrompt holds at this moment, so they
                    // match its tiers only after it has calculated them.
                    indexCount = betPrompt.GetBetIndex(i);
                    betAmount = jackpot.jackpotTotalForBetLevel(Economy.getBet(indexCount));

                    if (betAmount > 0) {
                        // The "#,##0" format groups thousands and drops decimals, so 12345.6 shows
                        // as "$12,346".
                        JackpotLabel[i].text = "$" + betAmount.ToString("#,##0");
                        NGUITools.SetActive(JackpotLabel[i].gameObject.transform.parent.gameObject, true);
                        NGUITools.SetActive(JackpotLabel[i].gameObject, true);
                        NGUITools.SetActive(NoJackpotLabel[i].gameObject, false);
                    }
                    else {
                        // A zero jackpot hides the label and its parent and shows NoJackpotLabel.
                        NGUITools.SetActive(JackpotLabel[i].gameObject, false);
                        NGUITools.SetActive(JackpotLabel[i].gameObject.transform.parent.gameObject, false);
                        NGUITools.SetActive(NoJackpotLabel[i].gameObject, true);
                    }
                }
            }
        }
    }

}
