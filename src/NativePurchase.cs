/// <summary>
/// Carries the SKU of one purchase request, in the form passed to App.Purchases.Purchase.
/// </summary>
public class NativePurchase {
    public string Sku;

    public NativePurchase(string sku) {
        Sku = sku;
    }
}
