/*
 * Fills the store front labels each time it is enabled: the VIP level and its purchase bonus as a
 * percent, worded for a first purchase when total purchases are zero or less. The idol bonus line
 * is shown only when that receipt is displayable.
 */
using UnityEngine;

public class StoreFrontWindow : MonoBehaviour {
	[SerializeField] private UILabel VipLevelLabel;
	[SerializeField] private UILabel VipBonusLabel;

	[SerializeField] private GameObject PharaohsPurchaseBonusDisplay;
	[SerializeField] private UILabel PharaohsPurchaseBonusLabel;



	void OnEnable()
	{
		int currentVipLevel = DefaultHandler<VipHandler>.Instance.GetVIPLevel();
		// The bonus fraction becomes a percent for the label, so 0.15 shows as 15.
		float currentVipPercentBonus = DefaultHandler<VipHandler>.Instance.GetPurchasePercentByLevel() * 100;

		VipLevelLabel.text = currentVipLevel.ToString();

		if (App.Player.TotalPurchase <= 0)
		{
			VipBonusLabel.text = string.Format( Localization.Localize( "Vip_Bonus_Percent_On_First_Purchase", defaultValue:"+{0}% ON FIRST PURCHASE"), currentVipPercentBonus.ToString());
		}
		else
		{
			VipBonusLabel.text = string.Format(Localization.Localize("Vip_Bonus_Percent_On_All_Purchases_Upper", defaultValue: "+{0}% ON ALL PURCHASES"), currentVipPercentBonus.ToString());
		}



		NGUITools.SetActive(PharaohsPurchaseBonusDisplay, PharaohsIdolBonusReceipt.IsDisplayable );
		PharaohsPurchaseBonusLabel.text = string.Format(Localization.Localize("Idol_Bonus_Percent_On_All_Purchases_Upper", defaultValue: "IDOL: +{0}% ON ALL PURCHASES"), (Economy.idolPurchaseBonus * 100).ToString("0") );
	}

}
