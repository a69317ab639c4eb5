/// <summary>
/// A shared flag that marks whether a purchase is in progress.
/// </summary>
public static class InAppPurchasesManager {
    public static bool inPurchaseIntent;
}
