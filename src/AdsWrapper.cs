// Stands in for the ads service: no ads are shown; it only tells whether the player ever paid.
public static class AdsWrapper {
    public static bool IsPurchaser() {
        return App.Player.TotalPurchase > 0;
    }
}
