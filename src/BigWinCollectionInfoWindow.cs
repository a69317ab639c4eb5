/*
 * Fills the collection info popup on each enable for the last machine played. It rebuilds the
 * shared display, then words the hint for stars or diamonds depending on which group that display
 * turned on. It also shows the best collected win and the machine's display name.
 */
using UnityEngine;

public class BigWinCollectionInfoWindow : ConnectionlessPopupSingleton<BigWinCollectionInfoWindow> {

	public BigWinCollectionDisplay collectionDisplay;
	public UILabel bestBigWinLabel;
	public UILabel machineNameLabel;
	public UILabel howToGetStuffLabel;
	public UILabel biggestBigWin;

	void OnEnable() {
		collectionDisplay.setupUI();

		// This check must follow setupUI, because it reads the group state that setupUI and
		// updateUI have just set.
		if (collectionDisplay.diamondHolderGroup.activeInHierarchy) {
			howToGetStuffLabel.text = string.Format(Localization.Localize("WinCollection_info", "Get wins above the\n threshold to earn the {0}."), Localization.Localize("diamonds_lower", "diamonds"));

		} else {
			howToGetStuffLabel.text = string.Format(Localization.Localize("WinCollection_info", "Get wins above the\n threshold to earn the {0}."), Localization.Localize("stars_lower", "stars"));
		}

		if (BigWinCollectionsManager.machineNameToCollectedNumber.ContainsKey(BigWinCollectionsManager.lastMachineName)){
			// "#,##0" adds thousands separators and rounds away decimals; for example, 1234567.8
			// shows as 1,234,568.
			bestBigWinLabel.text = BigWinCollectionsManager.machineNameToCollectedNumber[BigWinCollectionsManager.lastMachineName].ToString("#,##0");
		} else {
			bestBigWinLabel.text = Localization.Localize("bigWinCollection_noBigWin", "No Collection Wins! Get Spinning!");
		}

		// Determine the nicename of the machine
		machineNameLabel.text = BigWinCollectionsManager.getPrettyNameForMachine(BigWinCollectionsManager.lastMachineName);

		biggestBigWin.text = Localization.Localize("biggest_win", "BIGGEST WIN").Replace("\n", " ");
	}


}
