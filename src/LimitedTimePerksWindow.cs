using System;
using UnityEngine;

// Shows the limited-time perk given last and the time it has left (whole seconds, rounded up); it closes
// once no perk is active.
public class LimitedTimePerksWindow : MonoBehaviour {
	public UISprite iconSprite;
	public UILabel titleLabel;
	public UILabel timeLeftLabel;

	void OnEnable() {
		Update();
	}

	void Update() {
		TimedSale[] sales = DefaultHandler<TimedSalesHandler>.Instance.GetAllTimedSales();
		if (sales.Length == 0) {
			gameObject.SetActive(false);
			return;
		}
		TimedSale sale = sales[sales.Length - 1];
		iconSprite.spriteName = LimitedTimePerksDisplay.getIconName(sale.saleType);
		iconSprite.MakePixelPerfect();
		titleLabel.text = LimitedTimePerksDisplay.getTitle(sale.saleType);
		TimeSpan left = TimeSpan.FromSeconds(Math.Ceiling((sale.endTime - DateTimeCheat.UtcNow).TotalSeconds));
		timeLeftLabel.text = ((int)left.TotalHours).ToString("00")+":"+left.Minutes.ToString("00")+":"+left.Seconds.ToString("00");
	}
}
