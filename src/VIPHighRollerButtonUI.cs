using UnityEngine;

/*
 * - VIP rooms implementation
 */

public class VIPHighRollerButtonUI : MonoBehaviour
{
	public GameObject lockedState;
	public GameObject unlockedState; // any interactions relate to this
	public GameObject floatyBallsEffect; // - a state that goes with this.
	
	// by default is locked until player counts say otherwise
	private int minPlayerLevel = 5;
	private int minVipLevelValue = 3; // numeric VIP Level value, providing for different VIP level to have different access
	
	/// <summary>
	/// The method names match the notifications, which both refresh the lock state; the observers
	/// are removed in OnDestroy.
	/// </summary>
	void Awake()
	{
		updateUI();
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelUp");
		NotificationCenter.DefaultCenter.AddObserver(this, "UpdatePlayerStats");
	}
	
	void OnDestroy()
	{
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnLevelUp");
		NotificationCenter.DefaultCenter.RemoveObserver(this, "UpdatePlayerStats");
	}
	
	void OnLevelUp()
	{
		updateUI();
	}
	
	void UpdatePlayerStats()
	{
		updateUI();
	}
	
	/// <summary>
	/// The effect shows only while this button is disabled and the player meets the level
	/// requirement; OnEnable hides it again.
	/// </summary>
	void OnDisable()
	{
		if (App.Player.level >= minPlayerLevel && floatyBallsEffect != null && floatyBallsEffect != null)
        {
			floatyBallsEffect.SetActive(true);
        }
	}
	
	void OnEnable()
	{
		if (floatyBallsEffect != null)
		{
			floatyBallsEffect.SetActive(false);
		}
	}
	
	void OnClick()
	{
		// Clicks do nothing unless the unlocked state is shown.
		if (unlockedState.activeInHierarchy)
		{
			HighRollerManager.Instance.ToggleHighRollerMode();
			
			//Wheel of fortune addition, if there are any perks available, ignore the fading period seeing as we want 
			//them to buy the special now!
			TimedSale[] sales = TimedSalesHandler.Instance.GetAllTimedSales();
			bool timedSaleAvailable = false;
			// The perk window opens only when no current timed sale is a VIP perk.
			for (int i = 0; i < sales.Length; i++)
			{
				if (sales[i].isVipPerk == true)
				{
					timedSaleAvailable = true;
				}
			}
			
			if (!timedSaleAvailable) // don't ignore when wheel of fortune bonus is available.
			{
				ConnectionlessPopupManager.EnableWindow<VIPComplimentaryPerkWindow>(128, true);
			}
		}
	}
	
	private void updateUI()
	{
		// Below the player level both states are hidden; at that level but below the VIP level it
		// shows locked; otherwise unlocked.
		if (App.Player.level < minPlayerLevel)
		{
			lockedState.SetActive(false);
			unlockedState.SetActive(false);
		}
		else if (VipHandler.Instance.GetVIPLevel() < minVipLevelValue)
		{
			lockedState.SetActive(true);
			unlockedState.SetActive(false);
		}
		else 
		{
			lockedState.SetActive(false);
			unlockedState.SetActive(true);			
		}
	}
}
