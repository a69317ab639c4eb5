/// <summary>
/// Store currency sprite options, numbered from zero in this order.
/// </summary>
public enum StoreCurrencySprites {
    Coins,
    Credits,
    Chips,
    Cash,
    GoldChips
}
