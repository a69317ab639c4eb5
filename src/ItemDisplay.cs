/*
 * Shows one store package, with its icon, credits and price, and starts its purchase by id when
 * clicked. A click before Show has set a package does nothing.
 */
using UnityEngine;

public class ItemDisplay : MonoBehaviour {
    [SerializeField] private UISprite icon;
    [SerializeField] private UILabel amountLabel;
    [SerializeField] private UILabel priceLabel;

    private PurchaseModel package;

    // Every caller shows a single item, so quantity picks no other texture.
    public static string GetTextureName(Consumable item, int quantity) {
        // Strips the "special_" prefix: special_ticket_01 gives store_ticket_01 and credits gives
        // store_credits, while special keeps its name and gives store_special.
        return "store_" + item.ToString().Replace("special_", "");
    }

    public void Show(PurchaseModel purchase) {
        package = purchase;
        icon.spriteName = GetTextureName(purchase.PurchaseType, 1);
        amountLabel.text = purchase.Credits.ToString(Game.numberFormatInt);
        // The price always shows two decimals, using the current culture's decimal separator.
        priceLabel.text = "$" + purchase.SalePrice.ToString("0.00");
        NGUITools.SetActive(gameObject, true);
    }

    void OnClick() {
        if (package != null) {
            PurchaseProxy.Purchase(package.Id);
        }
    }
}
