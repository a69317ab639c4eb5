/*
 * Shows or hides the bet buttons, bet containers and high-roller jackpot according to purchaser
 * mode and the saved MaxBetStatus flag. CheckMaxBetUnlock runs on every enable and again in Start.
 * It first reloads the unlock flag and then applies one of two display layouts. Non-purchasers get
 * the four-bet container with no max-bet, locked button or jackpot. Purchasers get the five-bet
 * container and the jackpot, plus either the max-bet or the locked button. Each object is
 * null-checked, so an unassigned field is simply skipped.
 */
using UnityEngine;

public class BetDisplayMode : MonoBehaviour {

    bool isHighRollerUnlocked;

    public GameObject LockedButtonGO;
    public GameObject MaxBetButtonGO;

    public GameObject FiveBetsContainer;
    public GameObject FourBetsContainer;

    public GameObject HighRollerJackpot;

    public bool isPurchaserMode = true;

    /// <summary>
    /// Setting this only changes the stored flag; the buttons are not redrawn, and the next
    /// CheckMaxBetUnlock overwrites it from PlayerPrefs.
    /// </summary>
    public bool IsHighRollerUnlocked {
        get {
            return isHighRollerUnlocked;
        }

        set {
            isHighRollerUnlocked = value;
        }
    }

    private void OnEnable()
    {
        CheckMaxBetUnlock();
    }

    void Start () {
        //Check the game mode of the player (Purchaser vs. Non-Purchaser)
        CheckMaxBetUnlock();
    }

    /// <summary>
    /// Checks the max bet unlock.
    /// </summary>
    void CheckMaxBetUnlock()
    {
        // GetInt returns 0 for a missing key, so a player with no saved status counts as locked;
        // any value other than 1 also counts as locked.
        int maxBetUnlocked = PlayerPrefs.GetInt("MaxBetStatus");
        if (maxBetUnlocked == 1)
        {
            isHighRollerUnlocked = true;
        }
        else
        {
            isHighRollerUnlocked = false;
        }

        if (isPurchaserMode)
        {
            DisplayPurchaserMode();
        }
        else
        {
            //Disable Locked and MaxBet btns
            DisplayNonPurchaserMode();
        }
    }

    /// <summary>
    /// Displays the non purchaser mode.
    /// </summary>
    void DisplayNonPurchaserMode()
    {
        if (LockedButtonGO)
        {
            NGUITools.SetActive(LockedButtonGO, false);
        }
        if (MaxBetButtonGO)
        {
            NGUITools.SetActive(MaxBetButtonGO, false);
        }
        if (FourBetsContainer)
        {
            NGUITools.SetActive(FourBetsContainer, true);
        }
        if (FiveBetsContainer)
        {
            NGUITools.SetActive(FiveBetsContainer, false);
        }
        if (HighRollerJackpot)
        {
            NGUITools.SetActive(HighRollerJackpot, false);
        }
    }

    /// <summary>
    /// Displays the purchaser mode.
    /// </summary>
    void DisplayPurchaserMode()
    {
        // Exactly one of the max-bet and locked buttons ends up visible, chosen by the unlock
        // flag.
        if (isHighRollerUnlocked)
        {
            if (MaxBetButtonGO)
            {
                NGUITools.SetActive(MaxBetButtonGO, true);
            }
            if (LockedButtonGO)
            {
                NGUITools.SetActive(LockedButtonGO, false);
            }
        }
        else
        {
            if (MaxBetButtonGO)
            {
                NGUITools.SetActive(MaxBetButtonGO, false);
            }
            if (LockedButtonGO)
            {
                NGUITools.SetActive(LockedButtonGO, true);
            }
        }
        //leave it to monitor to control whether the jackpot should be display or not
        if (HighRollerJackpot)
        {
            NGUITools.SetActive(HighRollerJackpot, true);
        }
        if (FourBetsContainer)
        {
            NGUITools.SetActive(FourBetsContainer, false);
        }
        if (FiveBetsContainer)
        {
            NGUITools.SetActive(FiveBetsContainer, true);
        }
    }
}
