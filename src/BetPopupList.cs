using UnityEngine;
using System.Collections.Generic;

public class BetPopupList : MonoBehaviour {

	static private BetPopupList _instance = null;
	public static bool debugLog = false;
	
	public static BetPopupList Instance {
		get {
			if(_instance == null) {
				_instance = (BetPopupList)Object.FindObjectOfType(typeof(BetPopupList));
			}
			return _instance;

		}
	}

    public UITweener betHighlight1;
    public UITweener betHighlight2;
    public UIPanel betChangedPanelActivate;
    public UILabel betPopupLabel;
    private LimitIntLabelTextSize LILT;
	
	UIPopupList _betPopupList;
    public UIPopupList betPopupList {
        get {
			if (_betPopupList == null){
                _betPopupList = gameObject.GetComponent<UIPopupList>();
            }
            return _betPopupList;
            }
	}
    bool initialized = false;
    
    decimal lastBet;
    
    public bool displayMultipliedBets = true;

    private string minBetString = "0.10";
    
    public void Awake()
    {
        LILT = betPopupLabel.GetComponent<LimitIntLabelTextSize>();

        betPopupList.onItemPressed += new UIPopupList.OnItemPressed(OnItemPressed);
    }

    public void Start()
    {
#if !UNITY_EDITOR
		betPopupList.highlightColor = LevelManager.CurrentLevel.buttons;
		betPopupList.backgroundColor = new Color(LevelManager.CurrentLevel.background.r, LevelManager.CurrentLevel.background.g, LevelManager.CurrentLevel.background.b, Mathf.Max(LevelManager.CurrentLevel.background.a,0.8f));
#endif
    }

    void OnEnable()
    {
        if(SlotsEngine.Instance.currentGameEvent == null)
        {
            UpdateBetPopupChoices();
            UpdateBetSelection();
            SetText();
        }else
		{
        	betPopupList.SetLabelText(SlotsEngine.Instance.betLevelSelection.ToString());
		}	
    }
    
    void LateUpdate()
    {
        if (!initialized)
        {
            SetText();
            initialized = true;
            if( SlotsEngine.Instance.currentGameEvent != null )
        	{
 	            betPopupList.SetLabelText(SlotsEngine.Instance.betLevelSelection.ToString());
 	    	}
       }
    }

    public void OnItemPressed(string item)
    {
        if (debugLog) {
            Debug.Log("BetPopupList - USER PRESSED " + item);
		}

        int index = betPopupList.GetSelectedIndex();
        if (index < -1) // because it counts backwards from bet total
        {
            Debug.LogError("Selection not found in bet list: " + item);
            return;
        }

        decimal newBet = Economy.getBet(index);

        if (newBet != SlotsEngine.Instance.betLevelSelection)
        {
            PlayBetChangedEffect();
        }

        SlotsEngine.Instance.SetBetLevel(newBet);

        PlayerScore.Instance.ClearNewBetAvailable();

        TrackBetChange();

        if (debugLog)
            Debug.LogError("BetPopupList - Bet Changed by user: " + newBet);
    }

    public void OnClick() {
        UpdateBetPopupChoices(false);
    }
	
	public void OnDestroy() {
		if(betPopupList) {
			betPopupList.onItemPressed -= new UIPopupList.OnItemPressed(OnItemPressed);
		}
	}

	public void UpdateBetPopupChoices(bool selectMin = true) {
        if (debugLog)
            Debug.LogError("BetPopupList - UPDATE BET POPUP CHOICES");

        if (betPopupList)
        {

            betPopupList.items = MakeBetList();

            if (selectMin && betPopupList.items.Count > 0)
            {
                betPopupList.selection = betPopupList.items[0];
            }
            else
            {
                UpdateBetSelection();
            }
        }

    }

    /**
     * Call this when the bet total gets changed, but it hasn't been selected from the
     * popup list.
     **/
    public void UpdateBetSelection(bool softChange = true)
    {
        // Determine which item we need to select

        string betAmount = (displayMultipliedBets ? SlotsEngine.Instance.machine.PlayPriceForBetLevel(SlotsEngine.Instance.betLevelSelection) : SlotsEngine.Instance.betLevelSelection).ToString(Game.numberFormatInt);

        if (debugLog)
            Debug.LogError("BetPopupList - UpdateBetSelection thinks betAmount is " + betAmount);

        if (betPopupList != null && betPopupList.items.Count > 0)
        {
            if (betPopupList.items.Contains(betAmount))
            {
                if (softChange)
                {
                    betPopupList.SelectWithoutNotifying(betAmount);
                }
                else
                {
                    betPopupList.selection = betAmount;
                }

            }
            else
            {
                // Unable to find an exact match
                if(debugLog) {
                    Debug.LogError("BetPopupList - Bet of " + betAmount + " not found in bet list : (" + betPopupList.GetItemsAsString() + ") . Falling back on highest bet (" + betPopupList.items[betPopupList.items.Count - 1] + ")  softChange: " + softChange);    
				}

                // best fallback for now, use the highest bet
                if (softChange)
                {
                    betPopupList.SelectWithoutNotifying(betPopupList.items[betPopupList.items.Count - 1]);
                }
                else
                {
                    betPopupList.selection = betPopupList.items[betPopupList.items.Count - 1];
                }
            }
        }

        if (betPopupLabel && LILT)
        {
            LILT.checkLabelDigits();
        }

    }

    public void SetText()
    {
        decimal betAmount = (displayMultipliedBets ?
							SlotsEngine.Instance.machine.PlayPriceForBetLevel(SlotsEngine.Instance.betLevelSelection) :
							SlotsEngine.Instance.betLevelSelection);

        if (debugLog)
            Debug.LogError("BetPopupList - SetText: " + betAmount);

        string textToDisplay;

        if (!Game.useMetricDisplay)
        {
            textToDisplay = betAmount.ToString(Game.numberFormatInt);
        }
        else
        {
				textToDisplay = MetricSystem.ConvertCurrencyToMetric(betAmount, 3, 0, 1, 3);
        }

        if(betPopupLabel.text != textToDisplay)
        {
            if(initialized)
            {
                PlayBetChangedEffect();

                if(betAmount > lastBet && lastBet > 0)
                {
                    PlayBetChangedSound(true);
                }
                else if(betAmount < lastBet && lastBet > 0)
                {
                    PlayBetChangedSound(false);
                }
            }

            lastBet = betAmount;
        }

        betPopupList.SetLabelText(textToDisplay);

        if(betPopupLabel && LILT)
        {
            LILT.checkLabelDigits();
        }

    }

    public void PlayBetChangedSound(bool betRaised)
    {
        SlotsSounds.Instance.PlaySound(betRaised ? SlotsSounds.Instance.controls.betRaised : SlotsSounds.Instance.controls.betLowered, "UI", false);
    }

    public List<string> MakeBetList() {
        Economy.recalcPercentageBets();
        List<string> betList = new List<string>();

        for (int i = 0; i < Economy.getBetCount(); i++) {            
            if(!displayMultipliedBets)
            {
                betList.Add(Economy.getBet(i).ToString(Game.numberFormatInt));
            }else
            {
                betList.Add(
					SlotsEngine.Instance.machine.PlayPriceForBetLevel(
						Economy.getBet(i)).ToString(Game.numberFormatInt));
            }
        }
        return betList;

    }
		
		bool firstBetChangeEver = true;	//This is so that the FTUX event does not overlap with the analytics events. 
										//Once this event is set to false, then not FTUX events will be logged again.
	private void TrackBetChange()
	{
		if(!App.Player.isNew) firstBetChangeEver = false;
		
		if(firstBetChangeEver)
		{
			Dictionary<string, object> firstOptionsTrack = new Dictionary<string, object>();
			firstOptionsTrack.Add("Count", "1");
			App.Tracker.track(Events.CHANGE_BET_FTUX + " " + SlotsEngine.Instance.betLevelSelection, firstOptionsTrack, false);		
			firstBetChangeEver = false; //Set the event to false.
		}
		else
		{
			//Continue tracking the normal events.
			Dictionary<string, object> firstOptionsTrack = new Dictionary<string, object>();
			firstOptionsTrack.Add("Bet Selected", SlotsEngine.Instance.betLevelSelection);
			App.Tracker.track(Events.GAMEPLAY_CHANGE_BET, firstOptionsTrack, false);		
		}
	}

    public void PlayBetChangedEffect()
    {
        if (betHighlight1)
        {
            betHighlight1.Reset();
            betHighlight1.Play(true);

        }
        if (betHighlight2) {
            betHighlight2.Reset();
            betHighlight2.Play(true);
        }
    }
    
    public void BetPlusButton()
    {
        if(SlotsEngine.Instance.currentGameEvent == null)
        {
            if (SlotsEngine.Instance.betLevelSelection >= Economy.getBet(Economy.getBetCount() - 1))
            {
                    SlotsEngine.Instance.SetBetLevel(Economy.getBet(0));
                }else
            {
                    SlotsEngine.Instance.IncrementBet();
                }
            
            OnBetSelectionChange(SlotsEngine.Instance.machine.currentPlayPrice.ToString());
        }else
        {
            SlotsEngine.Instance.AdjustBetLevel(SlotsEngine.Instance.betLevelSelection > 9 ? 1 : SlotsEngine.Instance.betLevelSelection + 1);
            
            betPopupList.SetLabelText(SlotsEngine.Instance.betLevelSelection.ToString());
        }

        if (ButtonAutoSpin.Instance)
        {
            ButtonAutoSpin.Instance.CancelAutoSpin();
        }
    }
    
    public void BetMinusButton()
    {
        if(SlotsEngine.Instance.currentGameEvent == null)
        {
            if (SlotsEngine.Instance.betLevelSelection <= Economy.getBet(0))
                {
                    SlotsEngine.Instance.SetBetLevel(Economy.getBet(Economy.getBetCount() - 1));
                } else
            {
                    SlotsEngine.Instance.DecrementBet();
                }
            
            OnBetSelectionChange(SlotsEngine.Instance.machine.currentPlayPrice.ToString());
        }else
        {
            SlotsEngine.Instance.AdjustBetLevel(SlotsEngine.Instance.betLevelSelection < 2 ? 10 : SlotsEngine.Instance.betLevelSelection - 1);
            
            betPopupList.SetLabelText(SlotsEngine.Instance.betLevelSelection.ToString());
        }

        if (ButtonAutoSpin.Instance)
        {
            ButtonAutoSpin.Instance.CancelAutoSpin();
        }
    }
    
    public void OnBetSelectionChange(string selected)
    {
        NotificationCenter.DefaultCenter.PostNotification(this, "OnBetSelectionChange");
        if (betChangedPanelActivate)
        {
            if (!betChangedPanelActivate.gameObject.activeSelf)
            {
                NGUITools.SetActive(betChangedPanelActivate.gameObject, true);
            }
            else if (UIChangeBetTipInfo.Instance != null)
            {
                UIChangeBetTipInfo.Instance.Refresh();
            }
        }
    }
}
