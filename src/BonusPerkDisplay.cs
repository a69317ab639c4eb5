/*
 * Fills one perk card: titles and icon through LimitedTimePerksDisplay, a duration label, and a
 * checkbox with an optional tween.
 */
using UnityEngine;
using System;

public class BonusPerkDisplay : MonoBehaviour {
	public UILabel titleSingleLabel;
	public UILabel titleTopSmallLabel;
	public UILabel titleBottomBigLabel;
	public UILabel titleTopBigLabel;
	public UILabel titleBottomSmallLabel;

	public UILabel timeLabel;

	public UISprite iconSprite;

	public UICheckbox checkBox;
	public UITweener additionalCheckTween;

	public BonusPerkDisplay Refresh(SaleType type) {
		LimitedTimePerksDisplay.UpdateTitleAndIcon(
			type,
			iconSprite,
			titleTopSmallLabel,
			titleBottomSmallLabel,
			titleTopBigLabel,
			titleBottomBigLabel,
			titleSingleLabel
		);

		// The duration is used as minutes and shown as HH:MM:SS, so 90 becomes 01:30:00. Returning
		// this lets calls chain.
		var t = new TimeSpan(0, TimedSalesHandler.ChooseDurationForSaleType(type), 0);
		timeLabel.text = t.Hours.ToString("00")+":"+t.Minutes.ToString("00")+":"+t.Seconds.ToString("00");
		return this;
	}

	public void SetCheckStatus(bool isChecked) {
		checkBox.isChecked = isChecked;
		if (additionalCheckTween != null) {
			additionalCheckTween.Play(isChecked);
		}
	}
}
