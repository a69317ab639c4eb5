/*
 * Offers a choice between two timed-sale perks drawn from SalesHandler.GameTimeSales, lets the
 * player pick one with two toggle buttons, and grants the chosen perk on activation. The enabled
 * state of checkmarkLeft is the only record of which side is selected, so the button handlers and
 * onActivatePerk must stay consistent. Awake selects the left side, fills both perk slots, then
 * wires the three buttons.
 */
using UnityEngine;

public class VIPComplimentaryPerkWindow : ConnectionlessPopupSingleton<VIPComplimentaryPerkWindow>
{
	public UISprite checkmarkLeft;
	public UISprite checkmarkRight;
	
	public UIButton leftButton;
	public UIButton rightButton;
	
	public UIButton activatePerkButton;
	
	public UISprite buttonGlowLeft;
	public UISprite buttonGlowRight;
	
	public UISprite leftPerkSprite;
	public UISprite rightPerkSprite;
	
	public UILabel leftPerkDescription;
	public UILabel rigthPerkDescription;
	
	public UIButtonTween showHideTween;
	
	private SaleType leftSaleType;
	private SaleType rightSaleType;

	void Awake()
	{
		// first by default select left button
		onLeftButton(gameObject);
		
		// setup random perks
		setupRandomPerks();
		
		// add listeners
		UIEventListener.Get(leftButton.gameObject).onClick += onLeftButton;
		UIEventListener.Get(rightButton.gameObject).onClick += onRightButton;
		UIEventListener.Get(activatePerkButton.gameObject).onClick += onActivatePerk;
	}
	
	private void setupRandomPerks()
	{
		int[] saleChoices = SalesHandler.GameTimeSales;
		int rng = Random.Range(0, saleChoices.Length); // non inclusive maximum specified
		
		leftSaleType = (SaleType)saleChoices[rng];
		// The right perk is the entry after the left one, wrapping around: with five choices and
		// rng 4, left uses index 4 and right uses index 0.
		rightSaleType = (SaleType)saleChoices[(rng + 1) % saleChoices.Length];
		
		SetupUIPerks();
	}
	
	private void SetupUIPerks()
	{
		leftPerkSprite.spriteName = LimitedTimePerksDisplay.getIconName(leftSaleType);
		rightPerkSprite.spriteName = LimitedTimePerksDisplay.getIconName(rightSaleType);
		
		leftPerkSprite.MakePixelPerfect();
		rightPerkSprite.MakePixelPerfect();
		
		leftPerkDescription.text = LimitedTimePerksDisplay.getTitle(leftSaleType);
		rigthPerkDescription.text = LimitedTimePerksDisplay.getTitle(rightSaleType);
	}

	private void onLeftButton(GameObject caller)
	{
		checkmarkLeft.enabled = true;
		checkmarkRight.enabled = false;
		
		buttonGlowLeft.enabled = true;
		buttonGlowRight.enabled = false;
	}

	private void onRightButton(GameObject caller)
	{
		checkmarkLeft.enabled = false;
		checkmarkRight.enabled = true;
		
		buttonGlowLeft.enabled = false;
		buttonGlowRight.enabled = true;
	}
	
	private void onActivatePerk(GameObject caller)
	{
		SaleType perkToActivate;
		// The selection is read from the left checkmark alone; the right perk is granted whenever
		// that checkmark is off.
		if (checkmarkLeft.enabled)
		{
			perkToActivate = leftSaleType;
		}
		else
		{
			perkToActivate = rightSaleType;
		}
		DefaultHandler<TimedSalesHandler>.Instance.GiveFreePerk(perkToActivate, 60, true);
		
		// confirm and save so we don't give twice
		BonusPerk.ConfirmGranted();
		
		// hide this panel again
		showHideTween.Play(true);
	}

	int HackProgression = 0;
	public void HackRefreshPerks()//for testing.
	{
		if (!AllowedDevices.CompanyDevice())
			return;

		int[] saleChoices = SalesHandler.GameTimeSales;
		// Each call consumes two entries and steps through consecutive pairs: with five choices,
		// successive calls give (0,1), (2,3), then (4,0).
		leftSaleType = (SaleType)saleChoices[(HackProgression++)%saleChoices.Length]; 
		rightSaleType = (SaleType)saleChoices[(HackProgression++)%saleChoices.Length];
		
		SetupUIPerks();
	}
}
