/// <summary>
/// Sale offer kinds; Sale compares their int values against SalesHandler.GameTimeSales.
/// </summary>
public enum SaleType {
    none,
    normal_sale,
    non_purchasers_reminder,
    vip_reminder,
    game_of_the_week,
    subscription,
    TimedSale2_Tournament,
    TimedSale3_DoubleUp,
    black_friday
}
