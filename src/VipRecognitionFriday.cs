/*
 * Schedules and grants a VIP credit gift on Fridays. The player is classed as a non-buyer, buyer
 * or whale, and ScheduleFutureGiftAndNotification picks a target Friday for that class, posts a
 * local notification and stores the plan as JSON in PlayerPrefs. FridayGiftLogic compares today
 * with the stored target and shows VIPGiftPopup when the date has come and the class rules still
 * hold, then schedules the next plan. It runs from a 30 second Update timer, on resume, and on
 * data, bonus and purchase events once Initialize has registered them.
 */
using UnityEngine;
using System.Collections.Generic;
using pririto.plugins;

public class VipRecognitionFriday : MonoBehaviour {

	const string kLastFridayGrantedKey = "last_friday_reward";

	// Check if the last Friday was granted. Default to just over 2 weeks ago as the seed value.
	static System.DateTime LastFridayGranted {
		get {
			
			// Written with ToString and read with DateTime.Parse, both under the current culture.
			string dateTimeAsString = PlayerPrefs.GetString(kLastFridayGrantedKey, string.Empty);
			if (string.IsNullOrEmpty(dateTimeAsString)) {
				return DateTimeCheat.UtcNow.AddDays(-15);
			} else {
				return System.DateTime.Parse(dateTimeAsString);
			}
		} set {
			PlayerPrefs.SetString(kLastFridayGrantedKey, value.ToString());
		}
	}

	System.TimeSpan TimeSinceLastGranted {
		get {
			return DateTimeCheat.UtcNow - LastFridayGranted;
		}
	}

	static string futureGiftKey = "player_scheduled_friday_gift";
	
	/// <summary>
	/// Asks the store for the one credits package nearest 4.50 and takes the first result.
	/// </summary>
	PurchaseModel FiveDollarPackage {
		get {
			return StoreController.GetNearestPackagesToPrice(Consumable.credits, 4.50f, 1)[0];
		}
	}
	
	int FiveDollarCredits {
		get {
			return System.Math.Min(FiveDollarPackage.Credits, int.MaxValue);
		}
	}
	
	bool PlayerIsPurchaser {
		get {
			return AdsWrapper.IsPurchaser();
		}
	}
	
	
	// An instant check to see if it IS friday if you want to control your own timing
	public static bool IsFridayMorning {
		get {
			// Uses local time: Friday from 7:00 through 17:59, since Hour <= 17 covers the whole
			// 17th hour.
			return (DateTimeCheat.Now.DayOfWeek == System.DayOfWeek.Friday && DateTimeCheat.Now.Hour >= 7 && DateTimeCheat.Now.Hour <= 17);
		}
	}

	#region Reset (used for development purposes)

	/// <summary>
	/// Clears both stored keys, then, if an instance exists, writes a fresh plan and runs the gift
	/// check against it at once.
	/// </summary>
	public static void Reset()
	{
		// Delete the last time a VIP bonus was granted.
		PlayerPrefs.DeleteKey(kLastFridayGrantedKey);
		PlayerPrefs.DeleteKey(futureGiftKey);
		PlayerPrefs.Save();

		// Restore the startup state of this object.
		VipRecognitionFriday obj = GameObject.FindObjectOfType<VipRecognitionFriday>();
		if (null != obj) {
			obj.ScheduleFutureGiftAndNotification();
			obj.FridayGiftLogic();
		}
	}

	#endregion
	
	void OnBonusCollected() {
		FridayGiftLogic();
	}
	
	// Do vip friday logic after OnDataReady (see below)
	void Start() 
	{
		DoAsync();
	}
	
	public static void SimulateStart(bool forceShow = false)
	{
		VipRecognitionFriday obj = GameObject.FindObjectOfType<VipRecognitionFriday>();
		if (obj == null) {
			Debug.LogWarning("CS:::null");
			return;
		}
		obj.simulateForceShow = forceShow;
		obj.DoAsync();
	}

	/// <summary>
	/// Runs Initialize after 2.5 seconds. Until then, isAsyncing stops OnDataReady and Update from
	/// running the gift logic.
	/// </summary>
	void DoAsync()
	{
		
		MonoSingletonSelfGenerating<AsyncExecution>.Instance.Async(Initialize, 2.5f);
		isAsyncing = true;
	}
	
	bool simulateForceShow = false;
	bool isAsyncing = false;
	bool isInitialized = false;

	void OnDataReady() {
		
		if (isAsyncing) {
			return;
		}
		
		Initialize();		
	}
	
	/// <summary>
	/// The first successful call only registers the observers and the purchase listener, and needs
	/// App.Purchases to exist. Later calls run the gift check, or grant directly once when
	/// SimulateStart asked for forceShow.
	/// </summary>
	void Initialize() {
		
		isAsyncing = false;
		
		if (isInitialized) {
			if (simulateForceShow) {
				GrantFridayAward();
				simulateForceShow = false;
			} else {
				FridayGiftLogic();
			}
		} else {
			if (App.Purchases != null) {
				NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
				NotificationCenter.DefaultCenter.AddObserver(this, "OnBonusCollected");
				App.Purchases.addPurchaseListener(OnPurchaseCompleted, OnPurchaseFailed);
				isInitialized = true;
			}
		}
	}
	
	void OnPurchaseCompleted(NativePurchase purchased) {
		FridayGiftLogic();
	}
	
	public void OnPurchaseFailed(NativePurchase purchaseFailed) {
		// Do nothing
	}
	
	public void DebugHackShowFridayAward() {
		GrantFridayAward();
	}
	
	void GrantFridayAward() {
		ConnectionlessPopupManager.GetWindow<VIPGiftPopup>().SetData(FiveDollarCredits);
		ConnectionlessPopupManager.EnableWindow<VIPGiftPopup>(114);
	}

	[SerializeField] private float updateIntervalSeconds = 30f; // check in every 30 seconds
	/// <summary>
	/// A start value of -600 lets the first Update check pass as soon as the startup guards clear.
	/// </summary>
	float LastCheckTime = -600f;
	
	public static void HandleCollected() {
		// Update the grant date to now so VIP friday won't show again for another 14 days, 
		// or the condition will be met and will trigger it again.
		LastFridayGranted = DateTimeCheat.UtcNow;
	}
	
	void Update() {
		// Waits for registration, for the first 5 seconds of play, and for any pending delayed
		// Initialize.
		if (!isInitialized || Time.time < 5f || isAsyncing) {
			return;
		}
		
		if (Time.time > LastCheckTime + updateIntervalSeconds) {
			LastCheckTime = Time.time;
			
			FridayGiftLogic();
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			return;
		}

		// Runs only on resume, after 5 seconds of play and once App.Player exists, because the
		// logic reads player purchase data.
		if (Time.time > 5f && App.Player != null) {
			FridayGiftLogic();
		}
	}

	// Post a local notification for next Friday.
	void PostNotification(System.DateTime targetTime, NotificationInterval interval, string description) {
		// Keeps only the calendar date and fires at 9:00 local time; for example, a target of
		// Friday 16:40 becomes Friday 09:00.
		System.DateTime targetDate = new System.DateTime(targetTime.Year, targetTime.Month, targetTime.Day, 9, 0, 0, System.DateTimeKind.Local);
		
		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("notification_type", "4");
		
		LocalNotificationsPlugin.PostNotification(NotificationType.VIP_FRIDAY, targetDate, interval, null, description, userInfo);
	}
	
	//Debug stuff

	public static string GetDebugString() {
		return _debugString;
	}

	private static string _debugString = "VIP Friday Not Initialized Yet...";


	private enum TypeOfUser {NonBuyer, Buyer, Whale}

	// The magic of vip gifts
	private bool FridayGiftLogic() {

		_debugString = "Last Friday Granted: " + LastFridayGranted.ToShortDateString() +
				"\nCurrent Date: " + DateTimeCheat.Now.ToShortDateString();

		// With no stored plan, this call only schedules one and grants nothing.
		Dictionary<string, object> scheduledGift = ReadCurrentGift();

		if (scheduledGift == null) {
			return ScheduleFutureGiftAndNotification();
		}

		System.DateTime targetDate = System.DateTime.Parse(scheduledGift["target_date"] as string);


		_debugString = _debugString + "\nNext Scheduled Gift: " + System.DateTime.Parse(scheduledGift["target_date"] as string).ToShortDateString();


		// && binds tighter than ||, so this means the target is today, or the target has passed
		// and is later than the last recorded grant. Either way a new plan is written afterwards.
		if (SameDate(DateTimeCheat.Now, targetDate) || MissedDate(targetDate, DateTimeCheat.Now) && System.DateTime.Compare(targetDate, LastFridayGranted) > 0 ) {
			if (GiftStillApplies(scheduledGift)) {
				GrantFridayAward();
			} 

			return ScheduleFutureGiftAndNotification();
		} else if (!GiftStillApplies(scheduledGift)) {
			// A plan that no longer fits the player, through a class change or too short a gap, is
			// replaced before its date.
			return ScheduleFutureGiftAndNotification();
		}

		// Reached when the target is still ahead and fits, or when it passed but a grant is
		// already recorded after it.
		return false;
	}


	private bool GiftStillApplies(Dictionary<string, object> scheduledGift) {
		// Enum.Parse throws if the stored type is not a TypeOfUser name.
		TypeOfUser typeAtScheduleTime = (TypeOfUser) System.Enum.Parse(typeof(TypeOfUser), scheduledGift["type"].ToString());
		TypeOfUser typeOfPlayerNow = FindOutTypeOfUser();

		if (typeOfPlayerNow != typeAtScheduleTime) {
			return false;
		}

		System.DateTime targetDate = System.DateTime.Parse(scheduledGift["target_date"] as string);
		// Non-buyers need 14 days from their last daily credits to the target, buyers need 7 days
		// from their last purchase, and whales always qualify. Example: a last purchase 10 days
		// before the target passes.
		if (typeOfPlayerNow == TypeOfUser.NonBuyer) 
		{
			System.TimeSpan timeSinceLastVip = targetDate - App.Player.last_daily_credits.ToLocalTime();
			if (timeSinceLastVip.TotalDays >= 14) {
				return true;
			}
		} 
		if (typeOfPlayerNow == TypeOfUser.Buyer) {
			System.TimeSpan timeSinceLastPurchase = targetDate - App.Player.last_purchase.ToLocalTime();

			if (timeSinceLastPurchase.TotalDays >= 7) {
				return true;
			}
		} 
		if (typeOfPlayerNow == TypeOfUser.Whale) {
			return true;
		} 
	
		return false;
	}
		
	/// <summary>
	/// Compares full timestamps, so a target earlier today also counts as missed.
	/// </summary>
	private bool MissedDate(System.DateTime targetDate, System.DateTime currentDate) {
		return System.DateTime.Compare(targetDate, currentDate) < 0;
	}
	
	private bool SameDate(System.DateTime dateOne, System.DateTime dateTwo) {
		return dateOne.Day == dateTwo.Day && dateOne.Month == dateTwo.Month && dateOne.Year == dateTwo.Year;
	}
	
	// Dictionary<string, object> returned matches the type of data on scheduled event
	private Dictionary<string, object> ReadCurrentGift() {
		
		// Returns null with no stored plan; the cast also gives null if the text is not a JSON
		// object.
		if (!PlayerPrefs.HasKey(futureGiftKey))
			return null;

		
		return  MiniJSON.Json.Deserialize(PlayerPrefs.GetString(futureGiftKey)) as Dictionary<string, object>;
	}

	// Takes current date and figures out which vip gift will be giving next time it is applicable
	private bool ScheduleFutureGiftAndNotification() {

		// Removes the pending VIP notification and the old plan before the new ones are written.
		CleanupFutureGifts();

		TypeOfUser typeOfUser = FindOutTypeOfUser();
		Dictionary<string, object> futureGiftSettings = new Dictionary<string, object>();


		// Only the target date differs by class. FridayGiftLogic later reads target_date back with
		// DateTime.Parse from the serialized JSON.
		switch (typeOfUser) {
			case TypeOfUser.NonBuyer:
				futureGiftSettings.Add("target_date", GetNextDateWhenGiftWillApply(typeOfUser));
				futureGiftSettings.Add("amount", FiveDollarCredits);
				futureGiftSettings.Add("type", typeOfUser.ToString());
				break;			
			case TypeOfUser.Whale:
				futureGiftSettings.Add("target_date", GetNextDateWhenGiftWillApply(typeOfUser));
				futureGiftSettings.Add("amount", FiveDollarCredits);
				futureGiftSettings.Add("type", typeOfUser.ToString());
				break;
			case TypeOfUser.Buyer:
				futureGiftSettings.Add("target_date", GetNextDateWhenGiftWillApply(typeOfUser));
				futureGiftSettings.Add("amount", FiveDollarCredits);
				futureGiftSettings.Add("type", typeOfUser.ToString());
				break;
		}

		// Schedule the new notification
		PostNotification((System.DateTime) futureGiftSettings["target_date"], NotificationInterval.WEEKLY, Localization.Localize("NM2_DAILY_4", "Your VIP GIFT is here! Thanks for playing!"));

		// Store in a player pref what gift will be given in future
		PlayerPrefs.SetString(futureGiftKey, MiniJSON.Json.Serialize(futureGiftSettings));
		PlayerPrefs.Save();

		return true;

	}

	private System.DateTime GetNextDateWhenGiftWillApply(TypeOfUser userType) {

		switch(userType) {
			case TypeOfUser.NonBuyer:
			
				// Example on a Monday: DaysUntilNextFriday(7) is 11. That Friday is used if the
				// last daily credits were 14 or more days before it; otherwise the target is 18
				// days out.
				System.DateTime dateOfNextVip = DateTimeCheat.Now.AddDays(DaysUntilNextFriday(7));
				System.TimeSpan timeSinceLastVip = dateOfNextVip - App.Player.last_daily_credits;

				if (timeSinceLastVip.TotalDays >= 14) {
					return dateOfNextVip;
				} else {
					return DateTimeCheat.Now.AddDays(DaysUntilNextFriday(14));
				}
			case TypeOfUser.Buyer:
				// Example on a Wednesday, 3 days after a purchase: friday is 2, and 3 + 2 is under
				// 7, so the target moves to 9 days out.
				int friday = DaysUntilNextFriday(0);

				System.TimeSpan timeSincePurchase = DateTimeCheat.Now - App.Player.last_purchase.ToLocalTime();
				
				if (timeSincePurchase.TotalDays + friday < 7) {
					// Kick that gift to next week
					friday = DaysUntilNextFriday(7);
				}

				return DateTimeCheat.Now.AddDays(friday);
			case TypeOfUser.Whale:				
				// Whales always get the upcoming Friday
				return DateTimeCheat.Now.AddDays(DaysUntilNextFriday(0));				
			}

		// Reached only for a value outside the three cases.
		return DateTimeCheat.Now.AddDays(DaysUntilNextFriday(7));
		
	}

	private bool IsFriday() {
		return (DateTimeCheat.Now.DayOfWeek == System.DayOfWeek.Friday);
	}

	/// <summary>
	/// Counts days to the next Friday strictly after today and adds minimumDays; on a Friday the
	/// result is 7 + minimumDays.
	/// </summary>
	private int DaysUntilNextFriday(int minimumDays = 0) {

		switch (DateTimeCheat.Now.DayOfWeek) {
			case System.DayOfWeek.Friday:
				return 7 + minimumDays;
			case System.DayOfWeek.Saturday:
				return 6 + minimumDays;
			case System.DayOfWeek.Sunday:
				return 5 + minimumDays;
			case System.DayOfWeek.Monday:
				return 4 + minimumDays;
			case System.DayOfWeek.Tuesday:
				return 3 + minimumDays;
			case System.DayOfWeek.Wednesday:
				return 2 + minimumDays;
			case System.DayOfWeek.Thursday:
				return 1 + minimumDays;
			default:
				return 7;
		}
	}
	
	private void CleanupFutureGifts() {
		NotificationType vipNotification = NotificationType.VIP_FRIDAY;
		
		LocalNotificationsPlugin.KillNotification( vipNotification );
		
		PlayerPrefs.DeleteKey(futureGiftKey);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The non-buyer test comes first, so a purchase total at or below 0 is never a whale.
	/// </summary>
	private TypeOfUser FindOutTypeOfUser() {
		if (App.Player.TotalPurchase <= 0) {
			return TypeOfUser.NonBuyer;
		}

		if (VipRecognitionManager.PlayerIsWhale) {
			return TypeOfUser.Whale;
		}

		return TypeOfUser.Buyer;
	}
}
