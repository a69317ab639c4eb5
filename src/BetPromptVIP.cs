using UnityEngine;

public class BetPromptVIP : MonoBehaviour {
    public UILabel VIPLevelLabel;

    private bool isInstantiated;
    private int vipLevelCurrent;
    private int binIsMaxBetUnlocked;

    /// <summary>
    /// Editable in the inspector; the label always shows this required level, not the player's own.
    /// </summary>
    public int vipLevelToUnlock = 7;

    private BetPromptEffects effects;

    // Use this for initialization
    void Start() {
        
        effects = GetComponentInChildren<BetPromptEffects>();

        //checks vip level and unlocks the max bet condition
        CheckVipLevelAndUnlock();

        isInstantiated = true;
    }

    void OnEnable() {
        //runs 2nd time onwards
        if (isInstantiated) {
            //checks vip level and unlocks the max bet condition
            CheckVipLevelAndUnlock();
        }
    }

    void CheckVipLevelAndUnlock() {
        // get VIP Level
        vipLevelCurrent = DefaultHandler<VipHandler>.Instance.GetVIPLevel(-1);

        //Set VIP Level label to the VIP Level needed to unlock
        VIPLevelLabel.text = vipLevelToUnlock.ToString();
        
        // Seeding 0 makes BetDisplayMode read the max bet as locked until the unlock below.
        if (!PlayerPrefs.HasKey("MaxBetStatus")) {
            PlayerPrefs.SetInt("MaxBetStatus", 0);
        }

        //Check if Max Bet is unlocked
        binIsMaxBetUnlocked = PlayerPrefs.GetInt("MaxBetStatus");

        // The flag is stored immediately and the burn-away plays 2 seconds later, so the animation
        // runs only once per device.
        if (binIsMaxBetUnlocked == 0 && vipLevelCurrent >= vipLevelToUnlock) { 

            Invoke("BurnAwayLockedBtn", 2f);
            PlayerPrefs.SetInt("MaxBetStatus", 1); //it's read elsewhere
        }
    }

    void BurnAwayLockedBtn() {
        effects.FadeOutTexts();
    }
}
