/*
 * A plain record of one timed perk: its type, end time and VIP flag.
 */
using System;

public class TimedSale {
    public SaleType saleType;
    public DateTime endTime;
    public bool isVipPerk;
}
