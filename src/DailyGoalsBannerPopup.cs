/*
 * Shows a sliding banner for just-completed daily goals and tiers, queuing them in two lists and
 * displaying them one at a time. SetupBanner queues an entry and activates the object. OnEnable
 * then starts ShowRecursiveBanner, which tweens down and fills in the front entry: goals first,
 * then tiers, otherwise the next uncompleted goal. DelayTweenUp pops that entry and schedules
 * TweenUp and DeactivateBanner with Invoke. DeactivateBanner loops back while entries remain or
 * showNextGoal is set, and otherwise hides the object. OnDisable passes leftover tiers to
 * DailyGoalsUIManager and clears both queues.
 */
using UnityEngine;

public class DailyGoalsBannerPopup : MonoBehaviour {
	[SerializeField] private UILabel indexLabel;
	[SerializeField] private UILabel descriptionLabel;
	[SerializeField] private UISprite tierIcon;
	[SerializeField] private NiceButton button;
	[SerializeField] private GameObject tickObj;
	[SerializeField] private GameObject uncompleteTierUI;
	[SerializeField] private GameObject completeTierUI;
	[SerializeField] private UILabel completeTierDescLabel;
	[SerializeField] private TickUpLabel completeTierRewardLabel;
	[SerializeField] private GameObject rewardGroup;
	[SerializeField] private GameObject allTiersCompleteUI;
	[SerializeField] private GameObject allTiersCompleteTick;
	[SerializeField] private TweenPosition tweenings;
	[SerializeField] private UISprite buttonBG;
	[SerializeField] private WorldToScreenSpaceAnchor worldToScreenSpaceAnchor;

	/// <summary>
	/// Seconds the banner stays down before it tweens back up.
	/// </summary>
	private const float DISPLAY_TIME = 5f;

	private CurrencyStatView currencyStatView;

	/// <summary>
	/// Set after an entry is popped while not all groups are complete, so DeactivateBanner runs one
	/// more cycle that shows the next uncompleted goal.
	/// </summary>
	private bool showNextGoal = false;

	/// <summary>
	/// Tier entries waiting to be shown; index 0 is the one currently displayed.
	/// </summary>
	private System.Collections.Generic.List<DailyGoalTierManager.DailyGoalTier> justCompletedTiers 
		= new System.Collections.Generic.List<DailyGoalTierManager.DailyGoalTier>();

	private System.Collections.Generic.List<DailyGoalsUIManager.GoalInfoPair> justCompletedGoals 
		= new System.Collections.Generic.List<DailyGoalsUIManager.GoalInfoPair>();

	/// <summary>
	/// Caches the CurrencyStatView found by tag; SetAnchorPoint(true) clears the cache to force a
	/// fresh lookup.
	/// </summary>
	private CurrencyStatView CurrentSceneStatView {
		get {
			if(currencyStatView == null) {
				GameObject go = GameObject.FindGameObjectWithTag("PlayerCreditsStatView");
				currencyStatView = go.GetComponent<CurrencyStatView>();
			}
			if(currencyStatView == null) {
				return null;
			}
			
			return currencyStatView;
		}
	}

	#region public functions

	public void SetupBanner(DailyGoalTierManager.DailyGoalTier tier) {
		CheckTier(tier);
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdateDailyGoalsButtonState");
	}

	public void SetupBanner(DailyGoalsUIManager.GoalInfoPair gip) {
		CheckGoal(gip);
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdateDailyGoalsButtonState");
	}

	#endregion

	#region methods

	/// <summary>
	/// With researchPoint true, drops the cached stat view and clears the anchor's world camera
	/// before anchoring to the stat view's sprite position.
	/// </summary>
	private void SetAnchorPoint(bool researchPoint) {
		if(researchPoint) {
			currencyStatView = null;
			worldToScreenSpaceAnchor.worldCamera = null;
		}
		worldToScreenSpaceAnchor.anchorTo = CurrentSceneStatView.spritePosition;
		worldToScreenSpaceAnchor.Anchor();
	}

	private void CheckGoal(DailyGoalsUIManager.GoalInfoPair gip) {
		// Duplicates are skipped, and the Count check after the add always passes. ActivateBanner
		// returns at once when the banner is already active, so a showing banner picks up the new
		// entry on its next cycle.
		if(!justCompletedGoals.Contains(gip)) {
			justCompletedGoals.Add(gip);
		}

		if(justCompletedGoals.Count > 0) {
			ActivateBanner();
		}
	}

	private void CheckTier(DailyGoalTierManager.DailyGoalTier tier) {
		if(!justCompletedTiers.Contains(tier)) {
			justCompletedTiers.Add(tier);
		}

		if(justCompletedTiers.Count > 0) {
			ActivateBanner();
		}
	}

	private void RemoveGoalInfo(bool clearAll = false) {
		if(clearAll) {
			// this is called when the entire gameobject gets disabled, so we know to clear everything out
			justCompletedGoals.Clear();
			// Tiers that were queued but never shown are still recorded with the manager as
			// completed groups.
			if(justCompletedTiers.Count > 0) {
				for(int i = 0; i < justCompletedTiers.Count; i++) {
					DailyGoalsUIManager.Instance.AddCompleteGroup(justCompletedTiers[i]);
				}
				justCompletedTiers.Clear();
			}	
			// Once every group is complete, the manager's goal and tier lists are emptied.
			if(DailyGoalsUIManager.Instance.AllGroupsComplete) {
				DailyGoalsUIManager.Instance.ClearGroups();
				justCompletedTiers.Clear();
			}
		} else {
			// this is called normally, forcing us to only worry about the top of the list when removing
			if(justCompletedGoals.Count > 0) {
				justCompletedGoals.RemoveAt(0);
				showNextGoal = !DailyGoalsUIManager.Instance.AllGroupsComplete;
			} else if(justCompletedTiers.Count > 0) {
				// A tier is recorded as a completed group only when its own banner has been shown.
				DailyGoalsUIManager.Instance.AddCompleteGroup(justCompletedTiers[0]);
				justCompletedTiers.RemoveAt(0);
				showNextGoal = !DailyGoalsUIManager.Instance.AllGroupsComplete;
			}
		}
	}

	private void ShowCorrectDisplayLabelGroups(bool showTierComplete) {
		uncompleteTierUI.SetActive(!showTierComplete);
		completeTierUI.SetActive(showTierComplete);
		if(justCompletedTiers.Count > 0) {
			// The icon follows the front queued tier, for example "{0}_medal" with the lowercase
			// tier name.
			tierIcon.spriteName = string.Format(tabIconName, justCompletedTiers[0].ToString().ToLower());
		}
		allTiersCompleteTick.SetActive(false);
	}

	private void OnEnable() {
		allTiersCompleteTick.SetActive(false);
		// Enabling the object, for example through ActivateBanner, starts the display cycle.
		ShowRecursiveBanner();
	}

	private void OnDisable() {
		RemoveGoalInfo(true);
		// Returns the slide tween to its start, so the next enable slides in from the top
		// position.
		tweenings.Reset();
		allTiersCompleteTick.SetActive(false);
		uncompleteTierUI.SetActive(false);
		completeTierUI.SetActive(false);
		tierIcon.gameObject.SetActive(true);
	}

	private string tabIconName = "{0}_medal";

	#region banner visual logic

	private void ShowRecursiveBanner() {
		TweenDown();
		if(justCompletedGoals.Count > 0) {
			SetAnchorPoint(true);
			SetData(justCompletedGoals[0]);
			ShowCorrectDisplayLabelGroups(false);
			// DelayTweenUp also pops the entry just shown, so the next cycle reads the following
			// one.
			DelayTweenUp(DISPLAY_TIME);
		} else if(justCompletedTiers.Count > 0) {
			SetAnchorPoint(true);
			ShowCorrectDisplayLabelGroups(true);
			SetCompletedLabel(justCompletedTiers[0]);
			DelayTweenUp(DISPLAY_TIME);
		} else if(!DailyGoalsUIManager.Instance.AllGroupsComplete) {
			showNextGoal = false;
			SetData(DailyGoalsUIManager.Instance.GetNextUncompletedGoal());
			ShowCorrectDisplayLabelGroups(false);
			DelayTweenUp(DISPLAY_TIME);
		} else {
			// With nothing queued and every group complete, the banner keeps its last content and
			// only schedules the tween up.
			DelayTweenUp(DISPLAY_TIME);
		}
	}

	private void SetData(DailyGoalsUIManager.GoalInfoPair gip) {
		SetData(gip.goal, gip.index);
	}

	private void SetData(GoalInfo info, int index) {
		// The label is the 1-based position of the index. The tier is the index divided by
		// NUM_TIERS_IN_GROUP; if that were 3, index 4 would give tier value 1.
		indexLabel.text = ((index % DailyGoalsManager.NUM_OF_TIERS) + 1).ToString() + ".";
		descriptionLabel.text = info.description;
		DailyGoalTierManager.DailyGoalTier tier 
			= (DailyGoalTierManager.DailyGoalTier)(index / DailyGoalsManager.NUM_TIERS_IN_GROUP);
		tierIcon.spriteName = string.Format(tabIconName, tier.ToString().ToLower());
		GoalComplete(info.completed);
		// For a completed goal, only the tick is shown; the button and nextInfo change only for
		// goals still open.
		if(!info.completed) {
			SetupButton(info);
			nextInfo = info;
		}
	}

	/// <summary>
	/// Held in a field because the reward is collected later through Invoke, which cannot pass
	/// arguments.
	/// </summary>
	private DailyGoalTierManager.DailyGoalTier giveRewardTier;
	private void SetCompletedLabel(DailyGoalTierManager.DailyGoalTier tier) {
		SetActiveRewardGroup(true);
		giveRewardTier = tier;
		completeTierDescLabel.text = string.Format(Localization.Localize(string.Empty, "{0} TIER COMPLETED"), 
			Localization.Localize(string.Format(DailyGoalTierManager.tierLocalizationKey, 
				tier.ToString().ToLower()), tier.ToString().ToUpper()));
		completeTierRewardLabel.SetText(DailyGoalsManager.Instance.TotalReward((int)tier), "##,##");
		// After 1.2 seconds, the reward label ticks down to 0, the coin particles play, the tier's
		// reward is collected and hiding of the reward group is scheduled.
		Invoke("DelayCollectReward", 1.2f);
	}

	[SerializeField] private ParticleSystem rewardCoinParticles;
	private void DelayCollectReward() {
		completeTierRewardLabel.TickTo(new decimal(0), "#,##0", TickUpLabel.TickOptions.TickDownOnly);
		rewardCoinParticles.Play();
		DailyGoalsManager.Instance.collectReward((int)giveRewardTier);
		DelayDisableRewardGroup();
	}

	#endregion

	#region rew group methods

	private void SetActiveRewardGroup(bool isActive) {
		NGUITools.SetActive(rewardGroup, isActive);
	}

	private void DisableRewardGroup() {
		SetActiveRewardGroup(false);
	}

	private void DelayDisableRewardGroup() {
		// Hides the reward group 0.25 seconds after the tick-down animation's duration.
		Invoke("DisableRewardGroup", completeTierRewardLabel.Duration + 0.25f);
	}

	#endregion

	private void GoalComplete(bool complete) {
		tickObj.SetActive(complete);
		button.gameObject.SetActive(!complete);
	}

	#region banner animation
	#region clean up
	
	/// <summary>
	/// True plays the slide tween forward (down); false plays it in reverse (up).
	/// </summary>
	private void TweenBanner(bool direction) {
		tweenings.Play(direction);
	}

	private void TweenUp() {
		TweenBanner(false);
	}

	private void TweenDown() {
		TweenBanner(true);
	}
	#endregion

	private void DelayTweenUp(float delay) {
		RemoveGoalInfo(false);
		Invoke("TweenUp", delay);
		// DeactivateBanner runs 0.1 seconds after the up tween ends. For example, a 5 second
		// delay, 0.5 second duration and 0 tween delay give 5.6 seconds.
		Invoke("DeactivateBanner", delay + tweenings.duration + tweenings.delay + 0.1f);
	}
	#endregion

	public void DeactivateBanner() {
		if(justCompletedGoals.Count > 0 || justCompletedTiers.Count > 0 || showNextGoal) {
			ShowRecursiveBanner();
		} else {
			NGUITools.SetActive(gameObject, false);
		}
	}

	public void ForceCloseBanner() {
		NGUITools.SetActive(gameObject, false);
	}

	public void ActivateBanner() {
		if(gameObject.activeInHierarchy) {
			return;
		}
		NGUITools.SetActive(gameObject, true);
	}

	#region button action
	private void SetupButton(GoalInfo info) {
		DailyGoalsUIManager.SetupButton(ref button, ref buttonBG, info);
	}

	private GoalInfo nextInfo;

	/// <summary>
	/// nextInfo is the last uncompleted goal passed to SetData and is null before one has been
	/// shown.
	/// </summary>
	private void DailyGoalButtonOnClick() {
		if(nextInfo != null) {
			DailyGoalsUIManager.DailyGoalButtonOnClick(nextInfo);
		}
	}

	private void ToastClick() {
		// Cancels pending tween, deactivation and reward invokes. Closing the banner then runs
		// OnDisable, which clears the queues.
		CancelInvoke();
		ConnectionlessPopupManager.EnableWindow<DailyGoalsPopup>(
			PopupWindowLoader.PopupWindow.DAILYGOALS, true);
		ForceCloseBanner();
	}
	#endregion

	#endregion
}
