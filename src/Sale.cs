/*
 * Describes one sale offer with its type, price, end time and seen flag.
 */
using System;

public class Sale {
    public SaleType saleType;
    public string saleWindowType = "Default";
    public float price;
    public DateTime endTime;
    public bool seen;
    public bool IsSeasonalSale;

    public bool IsTimedSale {
        // Timed when saleType's int value appears in SalesHandler.GameTimeSales.
        get { return Array.IndexOf(SalesHandler.GameTimeSales, (int)saleType) >= 0; }
    }

    public TimeSpan RemainingTime {
        get {
            TimeSpan left = endTime - DateTimeCheat.UtcNow;
            // Clamped at zero once endTime has passed, so it is never negative.
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }
    }
}
