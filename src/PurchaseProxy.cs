// Hands purchases to the billing stand-in (App.Purchases), which answers unpaid (only test code makes it pay): each purchase ends in the failure callbacks.
public static class PurchaseProxy {
    public static void Purchase(string id) {
        InAppPurchasesManager.inPurchaseIntent = true;
        PackagesManager.Package package = PackagesManager.GetPackageById(id);
        PurchaseModel purchase = package != null ? new PurchaseModel(package) : new PurchaseModel { Id = id };
        App.Purchases.Purchase(new NativePurchase(id));
        InAppPurchasesManager.inPurchaseIntent = false;
        if (App.Purchases.Paid) {
            return;
        }
        if (purchase.PurchaseType == Consumable.special) {
            BonusWheelBuyWindow.onPurchaseFail();
        }
        if (StoreController.Instance != null) {
            StoreController.HandlePurchaseFailed(ref purchase);
        }
    }

    public static void PurchaseSale(string id) {
        Purchase(id);
        EventExtension.DispatchGlobalEvent("ClosedLimitedTimeOffer");
    }
}
