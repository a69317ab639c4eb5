/*
 * Draws a machine's win-collection progress as a row of stars, or as diamonds once the top star
 * level is reached. Collected levels get checkmarks and the rest get their threshold amounts.
 * setupUI hides everything and calls updateUI only when BigWinCollectionsManager is ready.
 * updateUI reads the manager's lastMachineName and collected amount, picks the star or diamond
 * group, and fills it in.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigWinCollectionDisplay : MonoBehaviour {

	public GameObject starHolderGroup;
	public GameObject diamondHolderGroup;

	// List of checkmarks on WC windows
	public UISprite[] stars;
	public UISprite[] starChecks;
	public UILabel[] starLables;

	// List of checkmarks on WC ingame bar
	public UISprite[] diamonds;
	public UISprite[] diamondChecks;
	public UILabel[] diamondLabels;

	private bool hasSetup;
	private bool hasDoneInitialUpdate;

	void OnEnable() {
		// Once updateUI has run, later enables do nothing here, so a caller that needs fresh data
		// must call setupUI itself.
		if (!hasDoneInitialUpdate && !hasSetup) {
			setupUI();
			updateUI();
		} else if (!hasDoneInitialUpdate && hasSetup) {
			updateUI();
		}
	}


	public void setupUI() {
		hasSetup = true;

		starHolderGroup.SetActive(false);
		diamondHolderGroup.SetActive(false);

		// The loop is bounded by stars.Length but also indexes the check, label and diamond
		// arrays, so each must be at least that long.
		for (int i = 0; i < stars.Length; i++) {
			stars[i].enabled = false;
			starChecks[i].enabled = false;
			starLables[i].enabled = false;

			diamonds[i].enabled = false;
			diamondChecks[i].enabled = false;
			diamondLabels[i].enabled = false;
		}

		if (!BigWinCollectionsManager.isReady)
			return;

		updateUI();
	}

	public void updateUI() {
		hasDoneInitialUpdate = true;

		// Check current collection data
		if (!BigWinCollectionsManager.isReady)
			return;

		// -1 means nothing collected, so every entry is left unchecked and labelled.
		int largestBigWinLevel = -1;

		if (BigWinCollectionsManager.machineNameToCollectedNumber.ContainsKey(BigWinCollectionsManager.lastMachineName)) {
			largestBigWinLevel = BigWinCollectionsManager.getClosestLevelFromAmount(BigWinCollectionsManager.lastMachineName, BigWinCollectionsManager.machineNameToCollectedNumber[BigWinCollectionsManager.lastMachineName]);
		}
			
		UILabel[] labels;
		UISprite[] checks;
		UISprite[] levels;

		// Determine which group (star or diamond) should be used and turned active
		if (largestBigWinLevel >= (stars.Length - 1)) {
			labels= diamondLabels;
			checks= diamondChecks;
			levels= diamonds;

			if (!diamondHolderGroup.activeInHierarchy) {
				starHolderGroup.SetActive(false);
				diamondHolderGroup.SetActive(true);
			}

			// Example with 3 stars: level 2 or higher selects diamonds. Level 2 becomes -1, so no
			// diamonds are checked, and level 4 becomes 1, so the first two are checked.
			largestBigWinLevel -= stars.Length;

		} else {
			labels= starLables;
			checks= starChecks;
			levels = stars;

			if (!starHolderGroup.activeInHierarchy) {
				starHolderGroup.SetActive(true);
				diamondHolderGroup.SetActive(false);
			}
		}





		for (int x = 0; x < levels.Length; x++) {
			if (x <= largestBigWinLevel) {
				labels[x].enabled = false;
				checks[x].enabled = true;

				// Turning the GameObject off and on after enabling the sprite runs its components'
				// OnDisable and OnEnable again.
				if (!levels[x].enabled) {
					levels[x].enabled = true;
					levels[x].gameObject.SetActive(false);
					levels[x].gameObject.SetActive(true);
				}
			} else {
				labels[x].enabled = true;

				string[] slitLabel;
				if (levels == diamonds) {
					// Diamond slots are offset by stars.Length so they look up the thresholds that
					// follow the star levels.
					slitLabel = MetricSystem.GetSplitConversion((float)BigWinCollectionsManager.getMachineLevelAmount(BigWinCollectionsManager.lastMachineName, x + stars.Length));
				} else {
					slitLabel = MetricSystem.GetSplitConversion((float)BigWinCollectionsManager.getMachineLevelAmount(BigWinCollectionsManager.lastMachineName, x));
				}

				labels[x].text = slitLabel[0] + slitLabel[1]; 
			}
		}
	}
}
