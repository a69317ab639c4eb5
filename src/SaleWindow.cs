/*
 * Shows a popup for the sale set through SetCurrentSale. Show fills the labels, marks the sale as
 * seen and saves it, then shows the shared background and the window. Each frame refreshes the
 * countdown. When time runs out the window hides and posts OnSalesClosed.
 */
using System;
using UnityEngine;

public class SaleWindow : MonoBehaviour {
    [SerializeField] private UILabel countdownLabel;
    [SerializeField] private UILabel priceLabel;

    private Sale sale;

    public void SetCurrentSale(Sale sale) {
        this.sale = sale;
    }

    public void CheckIn() {
        if (sale == null) {
            return;
        }
        ShowCountdown();
        // Shows the price of the sale package nearest to the sale's price, not the sale's own
        // price, formatted with two decimals.
        priceLabel.text = "$" + StoreController.GetNearestPackagesToPrice(Consumable.sale, sale.price, 1)[0].SalePrice.ToString("0.00");
    }

    public void Show() {
        CheckIn();
        if (sale != null) {
            sale.seen = true;
            DefaultHandler<SalesHandler>.Instance.SaveCurrentSale();
        }
        SaleWindowManager.Instance.ShowBackground(true);
        NGUITools.SetActive(gameObject, true);
    }

    public void Hide() {
        // The early return stops a second Hide call from hiding the background again and reposting
        // OnSalesClosed.
        if (!gameObject.activeSelf) {
            return;
        }
        NGUITools.SetActive(gameObject, false);
        SaleWindowManager.Instance.ShowBackground(false);
        NotificationCenter.DefaultCenter.PostNotification(this, "OnSalesClosed");
    }

    void ShowCountdown() {
        TimeSpan left = sale.RemainingTime;
        // Total hours keep counting past 24, so 1 day 2 h 3 min 4 s shows as 26:03:04.
        countdownLabel.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    void Update() {
        if (sale == null) {
            return;
        }
        ShowCountdown();
        if (sale.RemainingTime == TimeSpan.Zero) {
            Hide();
        }
    }
}
