/*
 * Builds the bet choices for a bet prompt from the player's current credits. CalculateBetAmounts
 * walks the Economy bet list once and picks four tier indices tied to rising fractions of credits.
 * It stores each tier's play price in betTier and its index in betBtnIndex. DisplayBets writes
 * those prices to the labels, and MaxBetAmount fills slot 4 with the top bet. SetBet, called from
 * the buttons, applies a slot's stored index to the engine and closes the prompt through
 * BetPromptUIHandler.
 */
using UnityEngine;

public class BetPrompt : MonoBehaviour {

    private SlotsEngine engine = null;
    private BetPromptUIHandler uiHandler= null;

    public UILabel[] BetLabel = new UILabel[5];

    private decimal[] percentage = { 0.05m, 0.15m, 0.35m, 0.70m };

    private decimal[] creditsMultiplyByPercent = new decimal[4];

    private decimal[] betTier = new decimal[4];

    private int[] betBtnIndex = new int[5];

    private void OnEnable() {
        // The engine must be set before CalculateBetAmounts, which reads engine.machine.
        engine = SlotsEngine.Instance;

        // Recomputed on each enable, because the tiers depend on credits at that moment.
        CalculateBetAmounts();
    }

    void Start() {
        CalculateBetAmounts();
        uiHandler = GetComponent<BetPromptUIHandler>();
    }

    void ResetVar() {
        // Reset all variables
        for (int i = 0; i < creditsMultiplyByPercent.Length; i++) {
            creditsMultiplyByPercent[i] = 0;
        }

        for (int j = 0; j < betTier.Length; j++) {
            betTier[j] = 0;
        }

        for (int k = 0; k < betBtnIndex.Length; k++) {
            betBtnIndex[k] = 0;
        }
    }

    void CalculateBetAmounts() {
        // Reset all variables
        ResetVar();

        // Starts at -1 so the first increment lands on bet index 0.
        int indexCount = -1;

        for (int i = 0; i < percentage.Length; i++) {

            // The search advances at least one index per tier, so tier indices are strictly
            // increasing. It stops at the first index whose next bet's price is not below credits
            // times the percentage. The bound getBetCount() - (4 - i) leaves room for the
            // remaining tiers; with 10 bets, tier 0 stops by index 6 and tier 3 by index 9.
            do {
                indexCount++;
            } while (indexCount < Economy.getBetCount() - (percentage.Length - i) && engine.machine.PlayPriceForBetLevel(Economy.getBet(indexCount + 1)) < App.Player.credits * percentage[i]);

            betTier[i] = engine.machine.PlayPriceForBetLevel(Economy.getBet(indexCount));
            betBtnIndex[i] = indexCount;

        }

        DisplayBets();
    }


    void DisplayBets() {
        for (int i = 0; i < betTier.Length; i++) {
            if (BetLabel[i]) {
                BetLabel[i].text = betTier[i].ToString("#,##0");
            }
        }

        MaxBetAmount();
    }

    /// <summary>
    /// Fills any zero tier from the top of the list, starting at betCount minus 4 and taking
    /// consecutive indices. With 10 bets, the first zero tier gets index 6, the next 7, and so on.
    /// </summary>
    void CheckZeroValues(int betCount) {
        // Get the start point for retrieving Economy.getBet
        int convertBtnIndex = betCount - betTier.Length;

        for (int i = 0; i < betTier.Length; i++) {
            //checks if value exist for each bet
            if (betTier[i] == 0) {
                betTier[i] = engine.machine.PlayPriceForBetLevel(Economy.getBet(convertBtnIndex));
                convertBtnIndex = convertBtnIndex + 1;
                betBtnIndex[i] = convertBtnIndex - 1;
            }
        }
    }

    public void SetBet(int btnIndex) {
        // sets the correct betIndex for each button
        int betIndex = GetBetIndex(btnIndex);
        // Slot 4 is the max-bet button, whose index MaxBetAmount sets to the last bet.
        if (btnIndex == 4) {
            engine.SetBetLevel(Economy.getBet(betBtnIndex[4]));
        }
        else {
            engine.SetBetLevel(Economy.getBet(betIndex));
        }

        // uiHandler is only assigned in Start.
        uiHandler.ClosePrompt();
    }

    public int GetBetIndex(int btnIndex) {
        return betBtnIndex[btnIndex];
    }

    public void SetLowestBetOption() {
        int index = GetBetIndex(0);
        engine.SetBetLevel(Economy.getBet(index));
    }

    public void MaxBetAmount() {
        decimal maxBetPrice = engine.machine.PlayPriceForBetLevel(Economy.getBet(Economy.getBetCount() - 1));
        // The max slot always holds the last bet index, whatever the credits are.
        betBtnIndex[4] = Economy.getBetCount() - 1;
        BetLabel[4].text = maxBetPrice.ToString("#,##0");
    }


}
