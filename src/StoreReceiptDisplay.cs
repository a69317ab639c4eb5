/*
 * Fills a receipt window with its icon, the amount rounded to whole units with thousands
 * separators, and a title localized from the receipt type.
 */
using UnityEngine;

public class StoreReceiptDisplay : MonoBehaviour {
    [SerializeField] private UISprite icon;
    [SerializeField] private UILabel amountLabel;
    [SerializeField] private UILabel titleLabel;

    public void Show(Consumable item, decimal amount, int quantity, ReceiptType type) {
        Show(ItemDisplay.GetTextureName(item, quantity), amount, quantity, type);
    }

    public void Show(string textureName, decimal amount, int quantity, ReceiptType type) {
        icon.spriteName = textureName;
        amountLabel.text = amount.ToString("#,##0");
        // For example, ReceiptType.PURCHASE looks up the key "receipt_purchase".
        titleLabel.text = Localization.Localize("receipt_" + type.ToString().ToLower());
    }
}
