/*
 * A singleton that tracks which daily goals and tiers are complete and routes newly completed ones
 * to a lazily created DailyGoalsBannerPopup. Init loads the banner prefab and rebuilds both
 * completion lists by scanning every goal in DailyGoalsManager. ShowToastNotification runs Init on
 * first use, then SendJustCompleted queues either a tier-complete entry or a goal entry on the
 * banner. The banner calls back into AddCompleteGroup, AllGroupsComplete, ClearGroups and
 * GetNextUncompletedGoal, so the two classes share the completedTiers state. Static helpers style
 * a goal's action button and forward its clicks to DailyGoalsManager.
 */
using UnityEngine;

public class DailyGoalsUIManager : MonoSingletonSelfGenerating<DailyGoalsUIManager> {
	#region variables

	// this is used to make sure we call Init only once on startup
	private bool initialized = false;

	/// <summary>
	/// Background tint given to the button for Facebook and Twitter goal types.
	/// </summary>
	private static Color fbTwitBGColor = new Color(0.314f, 0.478f, 0.847f, 1f);

	private GameObject dailyGoalsBannerPrefab;
	private DailyGoalsBannerPopup dailyGoalBanner;

	/// <summary>
	/// Created on first access as a child of this object from the prefab loaded in Init.
	/// </summary>
	public DailyGoalsBannerPopup GoalBanner {
		get {
			if(dailyGoalBanner == null) {
				dailyGoalBanner 
					= NGUITools.AddChild(gameObject, dailyGoalsBannerPrefab).GetComponent<DailyGoalsBannerPopup>();
			}
			return dailyGoalBanner;
		}
	}

	private System.Collections.Generic.List<DailyGoalTierManager.DailyGoalTier> completedTiers 
		= new System.Collections.Generic.List<DailyGoalTierManager.DailyGoalTier>(); 

	private System.Collections.Generic.List<GoalInfo> completedGoals 
		= new System.Collections.Generic.List<GoalInfo>();

	public bool AllGroupsComplete {
		get {
			// AddCompleteGroup rejects duplicates, so this compares the number of distinct
			// completed tiers with NUM_OF_GROUPS.
			return completedTiers.Count == DailyGoalsManager.NUM_OF_GROUPS;
		}
	}
	
	#endregion

	#region function to force init

	private void Start() {
		// this will force us to wait a frame for the Instance to reinit itself.
		var x = DailyGoalsManager.Instance;
	}
	
	#region toast notification sending

	public void ShowToastNotification(GoalInfo goalInfo, int index) {
		if(!initialized) {
			Init();
		}
		SendJustCompleted(goalInfo, index);
	}
	#endregion

	#region initialization

	public void Init(bool reInit = false) {
		// Passing reInit forces a fresh load and rescan even after the first initialization.
		if(initialized && !reInit) {
			return;
		}
		if(dailyGoalsBannerPrefab == null) {
			dailyGoalsBannerPrefab = Resources.Load<GameObject>("prefabs/MonolithWindows/DailyGoalsBannerPopup");
		}
		completedGoals.Clear();
		completedTiers.Clear();
		SetCompletedGoalsAndTiers();
	}

	private void SetCompletedGoalsAndTiers() {
		// Starts at -1 so the group boundary at i = 0 moves it to tier 0.
		int currTierIndex = -1;
		int numCompletedInTier = 0;
		for(int i = 0; i < DailyGoalsManager.NUM_OF_TIERS; i++) {
			if(i % DailyGoalsManager.NUM_TIERS_IN_GROUP == 0) {
				currTierIndex++;
				numCompletedInTier = 0;
			}
			GoalInfo goalInfo = DailyGoalsManager.Instance.getCurrentGoalInfo(i);
			if(goalInfo.completed) {
				AddCompletedGoal(goalInfo);
				numCompletedInTier++;
				// The counter resets at each group boundary, so the tier is added when all of its
				// goals are complete. For example, with 3 per group, completed goals 3, 4 and 5
				// add tier 1 at goal 5.
				if(numCompletedInTier % DailyGoalsManager.NUM_TIERS_IN_GROUP == 0) {
					DailyGoalTierManager.DailyGoalTier currTier 
						= (DailyGoalTierManager.DailyGoalTier)currTierIndex;
					AddCompleteGroup(currTier);
				}
			}
		}
		initialized = true;
	}
	#endregion

	#endregion

	#region just completed methods
	private void SendJustCompleted(GoalInfo goalInfo, int index) {
		int tierIndex = index / DailyGoalsManager.NUM_TIERS_IN_GROUP;
		DailyGoalTierManager.DailyGoalTier currTier = (DailyGoalTierManager.DailyGoalTier)tierIndex;
		AddCompletedGoal(goalInfo);
		// Goals in a tier already recorded as complete queue nothing on the banner.
		if(!completedTiers.Contains(currTier)) {
			int numCompletedInTier = 0;
			int currTierRowIndex = tierIndex * DailyGoalsManager.NUM_TIERS_IN_GROUP;
			for(int i = currTierRowIndex; i < currTierRowIndex + DailyGoalsManager.NUM_TIERS_IN_GROUP; i++) {
				if(DailyGoalsManager.Instance.getCurrentGoalInfo(i).completed) {
					numCompletedInTier++;
				}
			}
			// When every goal in the tier is done, the tier banner is queued instead of the goal
			// banner.
			if(numCompletedInTier == DailyGoalsManager.NUM_TIERS_IN_GROUP) {
				GoalBanner.SetupBanner(currTier);
			} else {
				GoalBanner.SetupBanner(new GoalInfoPair(goalInfo, index));
			}
		}
	}

	/// <summary>
	/// Works like SendJustCompleted but neither records the goal nor queues a goal entry; it queues
	/// only a completed tier.
	/// </summary>
	private void SendJustCompleteGroups(GoalInfo goalInfo, int index) {
		int tierIndex = index / DailyGoalsManager.NUM_TIERS_IN_GROUP;
		DailyGoalTierManager.DailyGoalTier currTier = (DailyGoalTierManager.DailyGoalTier)tierIndex;
		if(!completedTiers.Contains(currTier)) {
			int numCompletedInTier = 0;
			int currTierRowIndex = tierIndex * DailyGoalsManager.NUM_TIERS_IN_GROUP;
			for(int i = currTierRowIndex; i < currTierRowIndex + DailyGoalsManager.NUM_TIERS_IN_GROUP; i++) {
				if(DailyGoalsManager.Instance.getCurrentGoalInfo(i).completed) {
					numCompletedInTier++;
				}
			}
			if(numCompletedInTier == DailyGoalsManager.NUM_TIERS_IN_GROUP) {
				GoalBanner.SetupBanner(currTier);
			}
		}
	}

	public void AddCompleteGroup(DailyGoalTierManager.DailyGoalTier tier) {
		if(completedTiers.Contains(tier)) {
			return;
		}
		completedTiers.Add(tier);
	}

	public void ClearGroups() {
		completedTiers.Clear();
		completedGoals.Clear();
	}

	public void AddCompletedGoal(GoalInfo goal) {
		if(completedGoals.Contains(goal)) {
			return;
		}
		completedGoals.Add(goal);
	}

	public GoalInfoPair GetNextUncompletedGoal() {
		// When every goal is complete, the returned pair holds a null goal and index 0.
		GoalInfoPair gip = new GoalInfoPair();
		for(int i = 0; i < DailyGoalsManager.NUM_OF_TIERS; i++) {
			GoalInfo tempInfo = DailyGoalsManager.Instance.getCurrentGoalInfo(i);
			if(!tempInfo.completed) {
				gip.SetPair(tempInfo, i);
				return gip;
			}
		}
		return gip;
	}

	#endregion

	#region click action


	public static void DailyGoalButtonOnClick(GoalInfo info) {
		DailyGoalsManager.Instance.DispatchAction(info);
	}
    #endregion

    #region Untilitiy

    public static void SetupButton(ref NiceButton button, ref UISprite buttonBG, GoalInfo info) {
		// The button stays hidden while it is restyled. Text and any unlisted UI types leave it
		// hidden at the end.
		bool enabled = false;
		button.gameObject.SetActive(enabled);
		switch(info.uiType) {
			case GoalUIType.DefaultButton:
				enabled = true;
				button.buttonStyle = NiceButton.ButtonStyle.Secondary;
				break;
			case GoalUIType.MachineButton:
				enabled = true;
				button.buttonStyle = NiceButton.ButtonStyle.Default;
				break;
			case GoalUIType.StoreButton:
				enabled = true;
				button.buttonStyle = NiceButton.ButtonStyle.Important;
				break;
			case GoalUIType.FacebookButton:
			case GoalUIType.TwitterButton:
				enabled = true;
				button.buttonStyle = NiceButton.ButtonStyle.None;
				buttonBG.color = fbTwitBGColor;
				break;
			case GoalUIType.Text:
				enabled = false;
				break;
		}
		
		// The label and colour theme are refreshed even when the button ends up hidden.
		button.label.text = info.buttonDescription;
		button.UpdateColorTheme();
		button.gameObject.SetActive(enabled);
	}
	#endregion

	/// <summary>
	/// Pairs a goal with its flat index, which the banner uses to derive the goal's position and
	/// tier.
	/// </summary>
	public class GoalInfoPair {
		public GoalInfo goal;
		public int index;

		public GoalInfoPair() {
			SetPair(null, 0);
		}

		public GoalInfoPair(GoalInfo gi, int i) {
			SetPair(gi, i);
		}

		public void SetPair(GoalInfo gi, int i) {
			goal = gi;
			index = i;
		}
	}
}
