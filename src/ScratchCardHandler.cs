using UnityEngine;

public class ScratchCardHandler : DefaultHandler<ScratchCardHandler> {
    static readonly string[] types = { "bronze", "silver", "gold" };

    // Debug: hand out the card types in turn instead of at random.
    public static bool toggleIter;

    int next;

    // Each purchase comes with one scratch card.
    public void ProcessPurchase(ref PurchaseModel purchase) {
        purchase.ScratchCardAmount = 1;
        purchase.TypeOfScratchcard = types[toggleIter ? next++ % types.Length : Random.Range(0, types.Length)];
    }
}
