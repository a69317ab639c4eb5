using System;

// VIP levels from the player's VIP points, and the purchase bonus each level gives.
public class VipHandler : DefaultHandler<VipHandler> {

    // Points needed for VIP level i + 1 and the share each level adds to purchases.
    private static readonly int[] levelPoints = { 0, 500, 2000, 5000, 15000, 40000, 100000, 250000 };
    private static readonly float[] levelPurchasePercent = { 0f, 0.05f, 0.1f, 0.15f, 0.2f, 0.3f, 0.4f, 0.5f };

    private const float FIRST_PURCHASE_PERCENT = 1f;
    private const int POINTS_PER_DOLLAR = 10;

    public int TotalPlayerPoints {
        get { return App.Player.VipPoints; }
    }

    // The player's VIP level, from 1 (callers pass points -1 or nothing: the player's points).
    public int GetVIPLevel(int points = -1) {
        int level = 1;
        while (level < levelPoints.Length && TotalPlayerPoints >= levelPoints[level]) {
            level++;
        }
        return level;
    }

    // Plus the first-purchase bonus while the player has bought nothing.
    public float GetPurchasePercentByLevel() {
        return GetPurchasePercentWithoutFirst() + (App.Player.TotalPurchase <= 0 ? FIRST_PURCHASE_PERCENT : 0f);
    }

    public float GetPurchasePercentWithoutFirst() {
        return levelPurchasePercent[GetVIPLevel() - 1];
    }

    public float GetAdditionalAmountByAmount(int amount) {
        return amount * GetPurchasePercentWithoutFirst();
    }

    public int HypothesizeTotalVIPPointsFromPurchase(PurchaseModel purchase) {
        return TotalPlayerPoints + (int)Math.Round(purchase.SalePrice * POINTS_PER_DOLLAR);
    }
}
