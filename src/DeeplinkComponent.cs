// The sale a deep link asked for, shown by SaleWindowManager and then cleared.
public static class DeeplinkComponent {
    public static SaleType Promo = SaleType.none;
    public static float PromoPrice = 1.99f;
}
