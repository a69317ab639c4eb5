/*
 * Runs the consolidated purchase receipt. PrepReceipt stores club points and VIP level before the
 * purchase applies, ShowReceipt fills the gained amounts and registers the window, and enabling
 * the object plays a timed sequence that moves club points and then VIP points into their totals.
 * The collect button sends particles to the matching counter and then hides the window. Both setup
 * calls must come before the object is enabled, because OnEnable reads lastPurchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreReceiptConsolidated : MonoBehaviour
{
	/// <summary>
	/// Purchase type to the consumable whose small texture the collect particles use; special and
	/// sale purchases reuse credits, and unlisted types play no particles.
	/// </summary>
	Dictionary<Consumable, Consumable> tinyTexturesForPurchases = new Dictionary<Consumable, Consumable>()
	{ 
		{ Consumable.credits, Consumable.credits }, 
		{ Consumable.special_ticket_01, Consumable.special_ticket_01 }, 
		{ Consumable.special_ticket_02, Consumable.special_ticket_02 }, 
		{ Consumable.special, Consumable.credits }, 
		{ Consumable.sale, Consumable.credits }, 
	};

	[SerializeField] StoreReceiptDisplay storeReceiptDisplay;
	[SerializeField] TickUpLabel mainValueGainedTicker;
	[SerializeField] private ParticleSystem purchasedParticleSystem;
	[SerializeField] private ParticleAttraction particleAttraction;
	[SerializeField] private Transform phonyTicketAnchor;
	[SerializeField] private UIButton collectButton;

	[SerializeField] private GameObject clubPointsGainedDisplay;
	[SerializeField] private TickUpLabel clubPointsGained;
	[SerializeField] private ParticleSystem clubPointsParticleSystem;
	[SerializeField] private GameObject clubPointCollectGlow;
	[SerializeField] private TickUpLabel totalClubPoints;
	/// <summary>
	/// Club points before the purchase; the total ticks up to this plus the contribution.
	/// </summary>
	private decimal prePurchaseClubPoints;

	[SerializeField] private GameObject vipPointsGainedDisplay;
	[SerializeField] private TickUpLabel vipPointsGained;
	[SerializeField] private TickUpLabel vipPointsTotal;
	[SerializeField] private VIPBarDisplay vipBarDisplay;
	[SerializeField] private GameObject newVipLevelLabel;

	PurchaseModel lastPurchase;

	/// <summary>
	/// Level captured in PrepReceipt and compared at the end of the sequence to decide on the new
	/// level label.
	/// </summary>
	int initialVipLevel;

	void Awake()
	{
		UIEventListener.Get(collectButton.gameObject).onClick += onCollectButtonClicked;
	}

	public void PrepReceipt()
	{
		// Set total values
		prePurchaseClubPoints = ClubManager.clubUserContribution;
		totalClubPoints.SetText(prePurchaseClubPoints, "#,##0");
		NGUITools.SetActive(clubPointsGainedDisplay, true);
		vipBarDisplay.Initialize();
		vipPointsTotal.SetText(App.Player.VipPoints, "#,##0");
		initialVipLevel = DefaultHandler<VipHandler>.Instance.GetVIPLevel();
		NGUITools.SetActive(vipPointsGainedDisplay, true);
		NGUITools.SetActive(newVipLevelLabel, false);

		collectButton.isEnabled = true;
	}

	public void ShowReceipt(PurchaseModel purchased)
	{
		lastPurchase = purchased;

		//---Club Points
		clubPointsGained.SetText(purchased.ClubsContribution, "#,##0");

		//---VIP Points
		vipPointsGained.SetText(purchased.VipContribution, "#,##0");

		// ---Main Purchase
		decimal valueGained = 0;
		// Only special purchases are checked for a missing easy amount; they then use 0, and the
		// main ticker is hidden.
		if (purchased.PurchaseType != Consumable.special)
			valueGained = purchased.FirstNonZeroEasyAmount().Value;
		else
			valueGained = purchased.FirstNonZeroEasyAmount() == null ? 0 : purchased.FirstNonZeroEasyAmount().Value;

		mainValueGainedTicker.SetText(valueGained, "#,##0");
		NGUITools.SetActive(mainValueGainedTicker.gameObject, valueGained > 0);

		StoreWindowManager.Instance.Add(gameObject);
	}

	void OnEnable()
	{
		StartCoroutine(ShowDisplaysInOrder(lastPurchase));
	}


	IEnumerator ShowDisplaysInOrder(PurchaseModel purchased)
	{
		// Item / Receipt
		if (purchased.PurchaseType != Consumable.special)
			storeReceiptDisplay.Show(purchased.FirstNonZeroEasyAmount().Key, purchased.FirstNonZeroEasyAmount().Value, 1, ReceiptType.PURCHASE);
		else
			storeReceiptDisplay.Show(DetermineSpecialTextureByPurchaseID(purchased.Id), purchased.FirstNonZeroEasyAmount() == null ? 0 : purchased.FirstNonZeroEasyAmount().Value, 1, ReceiptType.PURCHASE);

		// Timing: 2.5 s for the item, 0.73 s after the club particles start, then the club tick
		// plus the rest of a further 2.5 s before the VIP counters move.
		yield return new WaitForSeconds(2.5f);

		// start club particle effect
		if (null != clubPointsParticleSystem)
		{
			clubPointsParticleSystem.Play();
		}

		// activate collect glow
		if (null != clubPointCollectGlow)
		{
			NGUITools.SetActive(clubPointCollectGlow, true);
		}

		yield return new WaitForSeconds(0.73f);

		// count down Points Gained
		clubPointsGained.TickTo(0, "#,##0", TickUpLabel.TickOptions.TickDownOnly);
		// count up Total Points
		totalClubPoints.TickTo(prePurchaseClubPoints + purchased.ClubsContribution, "#,##0", TickUpLabel.TickOptions.TickTo);

		yield return new WaitForSeconds(clubPointsGained.Duration);
		NGUITools.SetActive(clubPointsGainedDisplay, false);

		// Waits out what remains of 2.5 s measured from the start of the club tick; a tick longer
		// than 2.5 s gives a negative wait that ends without delay.
		yield return new WaitForSeconds((2.5f) - clubPointsGained.Duration);
		if (null != clubPointCollectGlow)
		{
			NGUITools.SetActive(clubPointCollectGlow, false);
		}

		// Update VIP spark, label and values
		vipPointsGained.TickTo(0, "#,##0", TickUpLabel.TickOptions.TickDownOnly);
		// count up Total Points
		vipPointsTotal.TickTo(App.Player.VipPoints, "#,##0", TickUpLabel.TickOptions.TickUpOnly);
		vipBarDisplay.Refresh();

		yield return new WaitForSeconds(vipPointsGained.Duration);
		NGUITools.SetActive(vipPointsGainedDisplay, false);

		// Read again after the VIP bar refresh; any change since PrepReceipt shows the new level
		// label.
		if (initialVipLevel != DefaultHandler<VipHandler>.Instance.GetVIPLevel())
		{
			NGUITools.SetActive(newVipLevelLabel, true);
		}
	}

	private void DelayedUpdatePlayerStats(float delay)
	{
		Invoke("PostUpdatePlayerStats", delay);
	}

	private void PostUpdatePlayerStats()
	{
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
	}

	// Events
	private void onCollectButtonClicked(GameObject sender)
	{
		// Blocks repeat clicks during the collect animation; PrepReceipt enables the button again.
		collectButton.isEnabled = false;
		//Main Purchase Clean-up
		mainValueGainedTicker.TickTo(0, "#,##0", TickUpLabel.TickOptions.TickDownOnly);

		DelayedUpdatePlayerStats(0.7f);

		if (lastPurchase.FirstNonZeroEasyAmount() == null)
		{
			Disable();
			return;
		}

		// Ticket purchases fly to the ticket anchor, all others to the duplicated stat view.
		switch (lastPurchase.PurchaseType)
		{
			case Consumable.special_ticket_01:
				particleAttraction.endPoint = phonyTicketAnchor.transform;
				break;
			case Consumable.special_ticket_02:
				particleAttraction.endPoint = phonyTicketAnchor.transform;
				break;
			default:
				particleAttraction.endPoint = StoreViewUI.Instance.statViewReplicator.StatViewDuplicateParent.transform;
				break;
		}

		if (null != purchasedParticleSystem && tinyTexturesForPurchases.ContainsKey(lastPurchase.PurchaseType))
		{
			var tex = ItemDisplay.GetTextureName(tinyTexturesForPurchases[lastPurchase.PurchaseType], 1);
			// A texture name containing "ticket" selects the ticket material; any other name
			// selects the currency particle material.
			if (tex.Contains("ticket"))
			{
				purchasedParticleSystem.renderer.sharedMaterial = App.StoreConfig.CurrencyTheme.GetTicketMaterial2D();
			}
			else
			{
				purchasedParticleSystem.renderer.sharedMaterial = App.StoreConfig.CurrencyTheme.GetParticleMaterial2D();
			}
			purchasedParticleSystem.Play();
		}

		// The hide delay covers the whole particle run: duration plus particle lifetime plus 0.35
		// s, for example 1 + 0.8 + 0.35 = 2.15 s, or 0.35 s with no particle system.
		Invoke("Disable", (null != purchasedParticleSystem ? purchasedParticleSystem.duration + purchasedParticleSystem.startLifetime : 0f) + 0.35f);
	}

	void Disable()
	{
		NGUITools.SetActive(gameObject, false);
	}

	string DetermineSpecialTextureByPurchaseID(string purchaseID)
	{
		// Ids containing "jackpot1" use the jackpot texture; every other special purchase shows
		// the credits texture.
		if (purchaseID.Contains("jackpot1"))
			return "special_x2jackpot";
		else
			return ItemDisplay.GetTextureName(Consumable.credits, 1);
	}
}
