/*
 * Offers two perks picked at random from the game-time sales. The checked one is granted, then the
 * bonus perk claim is confirmed and the window hides.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusPerkAwardWindow : MonoBehaviour {

	private SaleType current;
	private SaleType perkASaleType;
	private SaleType perkBSaleType;

	public BonusPerkDisplay perkA;
	public BonusPerkDisplay perkB;

	public void OnEnable() {
		RandomizePerks();
	}
	
	private void RandomizePerks() {
		var sales = new List<int>(SalesHandler.GameTimeSales);

		if (sales == null || sales.Count < 2) {
			return;
		}
		
		int idx = Random.Range(0, 10000) % sales.Count;
		perkASaleType = (SaleType) sales[idx];
		perkA.Refresh(perkASaleType);
		// Removing the first pick makes the second come from a different list entry. With fewer
		// than two sales, nothing is set up.
		sales.RemoveAt(idx);
		
		idx = Random.Range(0, 10000) % sales.Count;
		perkBSaleType = (SaleType) sales[idx];
		perkB.Refresh(perkBSaleType);

		SelectPerkA(true);
	}

	private void OnClickActivateFreePerk() {
		TimedSalesHandler sh = DefaultHandler<TimedSalesHandler>.Instance;
		float p = DefaultHandler<TimedSalesHandler>.Instance.GetPricePointForLTO(current);
		sh.GrantSale(current, 0, p);
		BonusPerk.ConfirmGranted();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Keeps the two checkboxes opposite each other, with A selected at start.
	/// </summary>
	private void SelectPerkA(bool value) {
		current = value ? perkASaleType : perkBSaleType;
		perkB.SetCheckStatus(!value);
		perkA.SetCheckStatus(value);
	}

	private void OnSelectA(bool value) {
		SelectPerkA(value);
	}

	private void OnSelectB(bool value) {
		SelectPerkA(!value);
	}
}
