/*
 * Shows a gift's credits, the VIP bonus added to them and their sum. On collection, it credits
 * that sum to the player, saves, posts a stats update and plays the close animation. SetData must
 * run before CollectReward, because the total it stores is what gets credited; until then,
 * totalAmount is zero.
 */
using UnityEngine;

/// <summary>
/// As part of WoUT, players get extra free credit when they claim a gift.
/// </summary>
public class VIPGiftPopup : ConnectionlessPopupSingleton<VIPGiftPopup>
{
	/// <summary>
	/// credit that comes with gift
	/// </summary>
	[SerializeField]
	UILabel giftAmountLabel;
	
	/// <summary>
	/// VIP portion
	/// </summary>
	[SerializeField]
	UILabel vipAmountLabel;

	/// <summary>
	/// the total amount
	/// </summary>
	[SerializeField]
	UILabel totalAmountLabel;

	[SerializeField] 
	UILabel vipDescLabel;

	[SerializeField]
	PopupCloseAnimation closeAnimator;

	


	int totalAmount;

	StatViewReplicator statViewDisplay;

	void Awake()
	{
		statViewDisplay = GetComponent<StatViewReplicator>();
	}


	public void SetData(int giftCredit)
	{
		giftAmountLabel.text = giftCredit.ToString(Game.numberFormatInt);
		// The cast to int drops any fraction of the bonus: for example, a returned 250.7 becomes
		// 250, making the total 1250 for a 1000 gift.
		int vipAmount = (int)VipHandler.Instance.GetAdditionalAmountByAmount(giftCredit);
		vipAmountLabel.text = vipAmount.ToString(Game.numberFormatInt);
		totalAmount = giftCredit + vipAmount;
		totalAmountLabel.text = totalAmount.ToString(Game.numberFormatInt);
		vipDescLabel.text = string.Format(Localization.Localize("vip_bonus_with_variable_upper", "(VIP {0} BONUS +{1}%)"),
		                                  VipHandler.Instance.GetVIPLevel().ToString(Game.numberFormatInt),
		                                  (VipHandler.Instance.GetPurchasePercentWithoutFirst() * 100f).ToString(Game.numberFormatInt));
	}

    void CollectReward()
    {
        statViewDisplay.SetStatViewActive(true);
        App.Player.AddCredits(totalAmount);
        App.Player.SaveState();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
		
		if (closeAnimator)
		{
			closeAnimator.DoCloseAnimation(true);
		}
		
		VipRecognitionFriday.HandleCollected();
    }
}
