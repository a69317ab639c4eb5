/*
 * Shows the current level's win-collection progress in the side bar, with stars for collected
 * levels and diamonds beyond level 2. Clicking it opens the collection info. Any code can invoke
 * the static refresh to redraw every subscribed instance.
 */
using UnityEngine;

public class BigWinCollectionInGameSideBar : MonoBehaviour {

	public GameObject[] stars;
	public GameObject[] diamonds;

	public GameObject diamondExtenderArea;

	public TweenScale bgBoxScaleTween;

	public GameObject bgBoxButton;

	/// <summary>
	/// Starts as an empty lambda, so invoking it never throws on null when nothing is subscribed.
	/// </summary>
	public static System.Action refresh = () => { };

	void Awake() {
		refresh += onRefresh;
		UIEventListener.Get(bgBoxButton).onClick += onClickBar;
	}

	void OnDestroy() {
		refresh -= onRefresh;
	}

	void onRefresh() {
		setupUI();
	}

	void OnEnable() {
		setupUI();
	}

	void setupUI() {
		foreach (GameObject o in stars) {
			o.SetActive(false);
		}

		foreach (GameObject o in diamonds) {
			o.SetActive(false);
		}

		diamondExtenderArea.SetActive(false);

		bgBoxScaleTween.enabled = false;

		if (BigWinCollectionsManager.machineNameToCollectedNumber.ContainsKey(LevelManager.CurrentLevel.levelName)) {
			int largestLevel = BigWinCollectionsManager.getClosestLevelFromAmount(LevelManager.CurrentLevel.levelName, BigWinCollectionsManager.machineNameToCollectedNumber[LevelManager.CurrentLevel.levelName]);

			// Levels are zero-based, so level 1 lights two stars. Mathf.Min stops at the array
			// end, and -1 lights none.
			int maxVisualizedGroundLevel = Mathf.Min(stars.Length, largestLevel + 1);
			for (int x = 0; x < maxVisualizedGroundLevel; x++) {
				stars[x].SetActive(true);
			}

			// Level 3 shows one diamond and level 4 shows two. Level 2 and above also enable the
			// scale tween and the extender area.
			if (largestLevel > 2) {
				int numOfExtendedStuff = (largestLevel - 2);

				for (int x = 0; x < numOfExtendedStuff; x++) {
					diamonds[x].SetActive(true);
				}

				bgBoxScaleTween.enabled = true;
				diamondExtenderArea.SetActive(true);
			} else if (largestLevel == 2) {
				bgBoxScaleTween.enabled = true;
				diamondExtenderArea.SetActive(true);
			}
		}
	}

	void onClickBar(GameObject Sender) {
		BigWinCollectionsManager.showCollectionInfo(LevelManager.CurrentLevel.levelName);
	}

}
