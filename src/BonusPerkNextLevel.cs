/*
 * Shows the next bonus perk level while enabled and follows changes announced by BonusPerk.
 */
using UnityEngine;

public class BonusPerkNextLevel : MonoBehaviour {

	public UILabel label;

	private void OnEnable() {
		RefreshLabel(BonusPerk.GetNextBonusPerkLevel());
		// Removing the handler first keeps it from being added twice.
		BonusPerk.OnNextBonusPerkLevelChanged -= RefreshLabel;
		BonusPerk.OnNextBonusPerkLevelChanged += RefreshLabel;
	}

	private void OnDisable() {
		BonusPerk.OnNextBonusPerkLevelChanged -= RefreshLabel;
	}

	private void RefreshLabel(int level) {
		label.text = level.ToString();
	}
}
