/// <summary>
/// Displayable only while Economy.idolPurchaseBonus is above zero.
/// </summary>
public static class PharaohsIdolBonusReceipt {
    public static bool IsDisplayable {
        get { return Economy.idolPurchaseBonus > 0; }
    }
}
