/*
 * Builds the bonus wheel's pack list from the special packages and passes the id of a chosen pack
 * to the purchase proxy.
 */
using System.Collections.Generic;

public static class SpinWheelPurchaseHandler {
    // The bonus wheel's packs (id, price, chances); the last one is the jackpot wedge.
    public static List<Dictionary<string, string>> SpecialPurchases() {
        List<Dictionary<string, string>> packs = new List<Dictionary<string, string>>();
        foreach (PackagesManager.Package package in PackagesManager.GetPackages(Consumable.special.ToString())) {
            // Missing fields fall back to an empty id, a price of 0 and chances "0". The sale
            // price is formatted with two decimals in the current culture, so 4.5 becomes "4.50".
            packs.Add(new Dictionary<string, string> {
                { "id", package.getString("id", string.Empty) },
                { "price", package.getFloat("sale_price", 0f).ToString("0.00") },
                { "chances", package.getString("chances", "0") }
            });
        }
        return packs;
    }

    public static void Purchase(string id) {
        PurchaseProxy.Purchase(id);
    }
}
