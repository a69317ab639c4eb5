/*
 * Runs the double-up round. On enable it removes the last award from the player's credits, caches
 * it and deals five random cards. A choose method caches the current amount, calls
 * Game.DubZilch.draw with a colour or suit, and schedules a new card. That card's flip removes the
 * oldest card, and rearrangeAndCheck then lays out the row again and either plays a win sound or
 * takes a loss path: second-chance offer, retry or close. takeWinnings pays the current amount
 * back, and isReadyForInput blocks the choose methods while a flip runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Double up.
/// Game component of the Double up minigame.
/// </summary>
public class DoubleUpManager : MonoBehaviour 
{
	/// <summary>
	/// Base sprite depths, to which rearrangeCardsDepthPosition adds 2 for each card position.
	/// </summary>
	const int 		MIN_DEPTH_BG = 2;
	const int		MIN_DEPTH_SUIT = 3;
	const float		DEPTH_DECREMENT = 0.1f;
	const float		DELAY_CARD = 0.0f;
	
	public Transform 		spawnPoint;
	public GameObject		cardParent;
	public GameObject		cardPrefab;

	public UILabel			winningLabel;
	public UILabel			twoTimesWinningLabel;
	public UILabel			fourTimesWinningLabel;
	
	public GameObject		showLost;
	public GameObject 		showWin;
	public GameObject		showRetry;

	public AudioClip        cardDrawnSound;

	[SerializeField]
	private GameObject 		secondChanceButton;
	[SerializeField]
	private UILabel 		takeLabel;

	/// <summary>
	/// Kept equal to cards.Count; the layout loops and the spacing division rely on it.
	/// </summary>
	private int 			numOfCards;
	private List<DoubleUpCard>		cards;
	private int						betTimes;
	private CountUpLabel			countUp;
	/// <summary>
	/// Amount before the latest draw; Reset and Retry restore last_awarded_amount from it.
	/// </summary>
	private decimal					cachedAmount;
	/// <summary>
	/// Set once ShowRetry runs, so the timed-sale retry is offered only once per enable.
	/// </summary>
	private bool					retryShown;

	/// <summary>
	/// Stops the second-chance button from appearing again after ShowBuyLimitedOffer has run in
	/// this round.
	/// </summary>
	private bool shownSaleWindowThisRound;
	private bool updatingCycle;

	public float MAX_LENGTH = 200.0f;	// Actual worldsize of sprite is 109. Pixels in sprite: 130
	public float cardsScale = 1.0f;		// Actual worldsize of sprite is 109. Pixels in sprite: 130
	private float cardScale = 1.13f;    // = 130/115 our main content resolution is 130x92 so pixels will be 130x115
	
	/// <summary>
	/// Cleared by a choose method and set again by DoubleUpCard.ToggleCardTypes after the flip, or
	/// by Reset and Retry.
	/// </summary>
	public bool			isReadyForInput  { get; set; }
	
	void Awake()
	{
		App.Purchases.addPurchaseListener(OnPurchaseComplete,  OnPurchaseFailed);
	}

	void OnDestroy ()
	{
		App.Purchases.RemovePurchaseListeners(OnPurchaseComplete, OnPurchaseFailed);
	}

	void OnEnable()
	{
		EventExtension.AddGlobalEventListener(this, "ClosedLimitedTimeOffer",  OnPurchaseFailed);		
		FullScreenManager.Instance.ToggleFullScreen( false, true );		

		countUp = winningLabel.GetComponent<CountUpLabel>();
		
		//Cancel autospin - avoid deadlock on Super Puff
		if(ButtonAutoSpin.Instance) 
		{
			ButtonAutoSpin.Instance.CancelAutoSpin();		
		}
		
		MonoSingleton<GameControlUI>.Instance.ToggleDoubleUpButton(false);
		// The award leaves the credits here and returns only through takeWinnings.
		PlayerScore.Instance.RemoveCredits(Game.DubZilch.last_awarded_amount);

		cachedAmount = Game.DubZilch.last_awarded_amount;
		retryShown = false;

		shownSaleWindowThisRound = false;
		updatingCycle = false;
		// Reset needs countUp and cachedAmount, which are assigned above.
		Reset();
	}
	
	void Reset()
	{
		isReadyForInput = true;
		betTimes = 0;

		// The list is created once and reused on later enables.
		if(cards == null)
		{
			cards = new List<DoubleUpCard>();
		}
		// first deal
		Game.DubZilch.last_awarded_amount = cachedAmount;
		countUp.mStartValue = cachedAmount;
		setWinnings();
		clearCards();
		randomCardsOut(5);

		showLost.SetActive( false );
		showWin.SetActive( false );
		showRetry.SetActive( false );
		NGUITools.SetActive(secondChanceButton, false);
		takeLabel.text = Localization.Localize("DOUBLEUP_TAKE");
	}
	
	/// <summary>
	/// Retry the current state.
	/// </summary>
	void Retry()
	{
		isReadyForInput = true;
		// Undoes the betTimes++ from the losing choose call; the row of cards is left as it is.
		betTimes--;
		Game.DubZilch.last_awarded_amount = cachedAmount;
		countUp.mStartValue = cachedAmount;
		setWinnings();

		showLost.SetActive( false );
		showWin.SetActive( false );
		showRetry.SetActive( false );
		NGUITools.SetActive(secondChanceButton, false);
		takeLabel.text = Localization.Localize("DOUBLEUP_TAKE");
	}

	void OnDisable()
	{
		FullScreenManager.Instance.ToggleFullScreen( false, true );
		EventExtension.RemoveGlobalEventListener(this, "ClosedLimitedTimeOffer",  OnPurchaseFailed);		
		StopAllCoroutines();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Editor-only keys: j deals five new cards, and k adds a card with the last drawn value.
		if(Input.GetKeyDown("j") && Application.isEditor)
		{
			clearCards();
			randomCardsOut(5);
		}
		
		if(Input.GetKeyDown("k") && Application.isEditor)
		{
			addCard(Game.DubZilch.cardDrawn, false);
		}
	}
	
	/// <summary>
	/// Clears the cards.
	/// </summary>
	void clearCards()
	{
		cards.Clear();
		numOfCards = 0;

		// Destroyed children disappear later in the frame, but cards and numOfCards are already
		// cleared above.
		foreach(Transform child in cardParent.transform)
		{
			Destroy(child.gameObject);
		}
	}
	
	/// <summary>
	/// A random number of cards to spawn
	/// </summary>
	/// <param name="num">Number.</param>
	void randomCardsOut(int num)
	{
		// cards is loaded and reset from past plays
		for(int i = 0; i < num; i++)
		{
			// The index goes through changeCardSuit's bit conversion because convert is true.
			int suit = RandomSet.singleInRange(0, 3);
			
			DoubleUpCard temp = addCard(suit, true, false);
			// Dealt cards skip the flip and show their tilted face at once; this call also sets
			// isReadyForInput.
			temp.ToggleCardTypes();
		}
		rearrangeCardsDepthPosition();
	}
	
	/// <summary>
	/// Adds a card.
	/// </summary>
	/// <returns>The card.</returns>
	/// <param name="suit">Suit.</param>
	DoubleUpCard addCard(int suit, bool convert=true, bool playSound=true)
	{
		DoubleUpCard temp = NGUITools.AddChild(cardParent, cardPrefab).GetComponent<DoubleUpCard>();
		temp.changeCardSuit(suit, convert);
		temp.doubleUpManager = this;

		temp.transform.position = spawnPoint.transform.position;

		// rearrangeCardsDepthPosition later overwrites this scale with cardsScale.
		temp.transform.localScale = new Vector3(cardScale, cardScale, cardScale);
		cards.Add(temp);
		numOfCards++;

		if (playSound)
		{
			SoundManager.PlaySFX(cardDrawnSound);
		}

		return temp;
	}
	
	/// <summary>
	/// Rearranges the cards depth position.
	/// </summary>
	void rearrangeCardsDepthPosition()
	{
		// With MAX_LENGTH 200 and 5 cards, dist is 50 and the first x is -100, giving x = -100,
		// -50, 0, 50, 100 centred on the parent.
		float dist = MAX_LENGTH / (numOfCards - 1);
		Vector3 xPos =  new Vector3(0, 0, 0);
		
		xPos.x -= ((numOfCards -1) * dist / 2);
		
		int increment = 0;
		// Depths are reset to the base values first so the += below does not build up across
		// calls.
		for(int i = 0; i< numOfCards; i++)
		{
			for(int j = 0; j < cards[i].suits.Length; j++)
			{
				cards[i].suits[j].depth = MIN_DEPTH_SUIT;
			}
			cards[i].cardBG.depth = MIN_DEPTH_BG;
		}
		
		for(int i = 0; i< numOfCards; i++)
		{
			xPos.y = 0;
			cards[i].gameObject.transform.localPosition = xPos;
			xPos.x += dist;
			xPos.z-=DEPTH_DECREMENT;
			cards[i].gameObject.transform.localScale = new Vector3(cardsScale, cardsScale, 1);
			
			for(int b = 0; b < cards[i].suits.Length; b++)
			{
				cards[i].suits[b].depth += increment;
			}
			cards[i].cardBG.depth += increment;
			// Card i ends with background depth 2 + 2i and suit depth 3 + 2i, so each later card
			// draws above the earlier ones.
			increment+=2;
		}
	}
	
	void takeWinnings()
	{
		// end double up
		// get winnings
		decimal winnings = Game.DubZilch.last_awarded_amount;
		// The payout happens before the amount is zeroed, so it is paid only once.
		PlayerScore.Instance.AddCredits(winnings, 0.2f, false, true);
		Game.DubZilch.last_awarded_amount = 0;

		// exit double up
		gameObject.SetActive(false);
		MonoSingleton<LastWinLabel>.Instance.UpdateLastWin(winnings);
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
	}
	
	void chooseBlack()
	{
		// Ignores input while a flip is running or when there is nothing left to bet.
		if(isReadyForInput && Game.DubZilch.last_awarded_amount > 0)
		{
			isReadyForInput = false;
			// Cached before the draw so that Retry can restore the amount from before a loss.
			cachedAmount = Game.DubZilch.last_awarded_amount;
			Game.DubZilch.draw(Game.DubZilch.BLACK);
			betTimes++;
			Invoke("getNewCardAndCheck", DELAY_CARD);
		}
	}
	
	void chooseRed()
	{
		if(isReadyForInput && Game.DubZilch.last_awarded_amount > 0)
		{
			isReadyForInput = false;
			cachedAmount = Game.DubZilch.last_awarded_amount;
			Game.DubZilch.draw(Game.DubZilch.RED);
			betTimes++;
			Invoke("getNewCardAndCheck", DELAY_CARD);
		}
	}
	
	void chooseSpade()
	{
		if(isReadyForInput && Game.DubZilch.last_awarded_amount > 0)
		{
			isReadyForInput = false;
			cachedAmount = Game.DubZilch.last_awarded_amount;
			Game.DubZilch.draw(Game.DubZilch.SPADE);
			betTimes++;
			Invoke("getNewCardAndCheck", DELAY_CARD);
		}
	}
	
	void chooseHeart()
	{
		if(isReadyForInput && Game.DubZilch.last_awarded_amount > 0)
		{
			isReadyForInput = false;
			cachedAmount = Game.DubZilch.last_awarded_amount;
			Game.DubZilch.draw(Game.DubZilch.HEART);
			betTimes++;
			Invoke("getNewCardAndCheck", DELAY_CARD);
		}
	}
	
	void chooseClub()
	{
		if(isReadyForInput && Game.DubZilch.last_awarded_amount > 0)
		{
			isReadyForInput = false;
			cachedAmount = Game.DubZilch.last_awarded_amount;
			Game.DubZilch.draw(Game.DubZilch.CLUB);
			betTimes++;
			Invoke("getNewCardAndCheck", DELAY_CARD);
		}
	}
	
	void chooseDiamond()
	{
		if(isReadyForInput && Game.DubZilch.last_awarded_amount > 0)
		{
			isReadyForInput = false;
			cachedAmount = Game.DubZilch.last_awarded_amount;
			Game.DubZilch.draw(Game.DubZilch.DIAMOND);
			betTimes++;
			Invoke("getNewCardAndCheck", DELAY_CARD);
		}
	}
	
	void getNewCardAndCheck()
	{
		// convert is false because cardDrawn is used as stored; the flip then removes the oldest
		// card, so the row keeps its size.
		addCard(Game.DubZilch.cardDrawn, false).PlayFlipAnimation();
	}
	
	public void removeCardFirst()
	{
		if(cards.Count > 0)
		{
			Destroy(cards[0].gameObject);
			cards.RemoveAt(0);
			numOfCards--;
		}
		Invoke("rearrangeAndCheck", 0.01f);		// just a 1 single frame delay to allow the destroy to happen.
	}
	
	void rearrangeAndCheck()
	{
		rearrangeCardsDepthPosition();
		setWinnings();
		
		// A non-positive amount is a loss. With the sale feature on, no timed sale running and no
		// offer shown this round, the second-chance button appears. With a timed sale running and
		// no retry yet, the round is restored after 4 s. Otherwise the loss is shown and the
		// manager closes after 4 s.
		if(Game.DubZilch.last_awarded_amount <= 0)
		{
			bool timedSaleActive = DefaultHandler<TimedSalesHandler>.Instance.IsTimedSaleActive(SaleType.TimedSale3_DoubleUp);

			if (!timedSaleActive && !shownSaleWindowThisRound && DefaultHandler<TimedSalesHandler>.Instance.IsFeatureEnabled)
			{
				NGUITools.SetActive(secondChanceButton, true);
				if (Game.DubZilch.last_awarded_amount <= 0)
				{
					takeLabel.text = Localization.Localize("EXIT");
				}

				ShowLostEffect();
			}
			else if (timedSaleActive && !retryShown)
			{
				ShowRetry();
				Invoke("Retry", 4.0f);
			}
			else
			{
				ShowLostEffect();
				DisableManagerDelayed(4.0f);
			}
		}
		else
		{
			MonoSingleton<SlotsSounds>.Instance.PlaySound(MonoSingleton<SlotsSounds>.Instance.wins.doubleUpWinSound, "UI", false);
		}
	}

	//Double Up Only Sale
	private void ShowBuyLimitedOffer()
	{
		// Set before the sale window opens so rearrangeAndCheck does not offer the button again
		// this round.
		shownSaleWindowThisRound = true;
		updatingCycle = true;

		if (secondChanceButton != null)
		{
			NGUITools.SetActive(secondChanceButton, false);
		}
		MonoSingleton<SaleWindowManager>.Instance.SetSaleAndShow(SaleType.TimedSale3_DoubleUp, true, 110);
	}
	
	void setWinnings()
	{	
		if(countUp.gameObject.activeInHierarchy)
		{
			countUp.SetText(Game.DubZilch.last_awarded_amount);
		}

		// An amount of 150, for example, shows 300 and 600.
		twoTimesWinningLabel.text = (Game.DubZilch.last_awarded_amount * 2).ToString(Game.numberFormatInt);
		fourTimesWinningLabel.text	= (Game.DubZilch.last_awarded_amount * 4).ToString(Game.numberFormatInt);
	}
	
	void deactivateThis()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Purchase Failed - Automatically closes, user can either re-open or wait for offer to expire
	/// </summary>
	/// <param name="eventObject">Event object.</param>
	private void OnPurchaseFailed(IEventObject eventObject)
	{
		// Registered in OnEnable for ClosedLimitedTimeOffer, so closing the offer brings the
		// button back.
		NGUITools.SetActive(secondChanceButton, true);
		
	}

	void ShowRetry(float delay = 0.05f)
	{
		retryShown = true;
		// Coroutines can only start on an active object, hence this check.
		if (gameObject != null && gameObject.activeSelf)
		{
			StartCoroutine(ShowRetryEffect(delay));
		}
	}

	void DisableManagerDelayed(float time)
	{
		Invoke("deactivateThis", time);
		// Updates the last-win display with the current amount, which is zero or less on this
		// path.
		MonoSingleton<LastWinLabel>.Instance.UpdateLastWin(Game.DubZilch.last_awarded_amount);
	}

	void ShowLostEffect()
	{
		showLost.SetActive( true );
	}

	IEnumerator ShowRetryEffect(float delay = 0.05f)
	{
		yield return new WaitForSeconds(delay);
		showRetry.SetActive( true );
	}
	
	private void OnPurchaseComplete(NativePurchase purchase)
	{
		if(DefaultHandler<TimedSalesHandler>.Instance.IsTimedSaleActive(SaleType.TimedSale3_DoubleUp))
		{
			// Retry follows 4 s after the retry banner appears.
			ShowRetry(4.0f);
			Invoke("Retry", 8.0f);
		}
	}

	private void OnPurchaseFailed(NativePurchase purchase)
	{
		//nothing needed
	}
}
