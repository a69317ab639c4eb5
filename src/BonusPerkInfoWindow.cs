/*
 * On each enable, shows the next bonus perk level in both labels, using localized text with an
 * English fallback.
 */
using UnityEngine;

public class BonusPerkInfoWindow : MonoBehaviour {

	public UILabel lbDescription;
	public UILabel lbLevel;

	public void OnEnable() {
		int level = BonusPerk.GetNextBonusPerkLevel();
		lbLevel.text = level.ToString();
		lbDescription.text = string.Format(
			Localization.instance.Get("bonus_perk_desc", "Reach level {0} to unlock\nyour next Bonus Perk."), level
		);
	}
}
