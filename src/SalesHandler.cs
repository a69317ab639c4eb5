/*
 * Runs one timed sale at a time for the player and keeps it in PlayerPrefs as a pipe-separated
 * record. Alongside it is stored the tick count at which the next regular sale may begin.
 * GetCurrentSale and ForceSpecificSale first call Load, which reads the saved record only once per
 * instance. GetCurrentSale then drops an expired sale, prefers a running seasonal sale from
 * SeasonalSaleHandler, and otherwise starts a regular sale once the cooldown has passed. StartSale
 * and NewSale build the Sale and keep the seasonal handler's current definition in step.
 */
using System;
using System.Globalization;
using UnityEngine;

public class SalesHandler {
    public static int[] GameTimeSales = { (int)SaleType.TimedSale2_Tournament, (int)SaleType.TimedSale3_DoubleUp };

    /// <summary>
    /// Order in which sale types are cycled when hackedProgression is set; hackedSale indexes it
    /// modulo its length.
    /// </summary>
    static readonly SaleType[] progression = {
        SaleType.normal_sale, SaleType.non_purchasers_reminder, SaleType.vip_reminder, SaleType.game_of_the_week, SaleType.subscription
    };
    const string SaleKey = "current_sale";
    const string NextSaleKey = "next_sale_time";

    public bool hackedTime;
    public bool hackedProgression;
    public int hackedSale;
    public SeasonalSaleHandler seasonalHandler = new SeasonalSaleHandler();

    Sale currentSale;
    bool loaded;

    TimeSpan SaleDuration {
        get { return hackedTime ? TimeSpan.FromMinutes(3) : TimeSpan.FromMinutes(30); }
    }

    TimeSpan SaleCooldown {
        get { return hackedTime ? TimeSpan.FromMinutes(3) : TimeSpan.FromHours(24); }
    }

    public static string GetPurchaseIdBySale(Sale sale) {
        return StoreController.GetNearestPackagesToPrice(Consumable.sale, sale.price, 1)[0].Id;
    }

    public Sale GetCurrentSale() {
        Load();
        DateTime now = DateTimeCheat.UtcNow;
        // The expired sale is cleared and the empty record saved, so a later Load cannot bring it
        // back.
        if (currentSale != null && currentSale.endTime <= now) {
            currentSale = null;
            SaveCurrentSale();
        }
        if (currentSale == null) {
            DateTime seasonEnd;
            // A seasonal sale wins over a regular one; it ends at the season's end rather than
            // after SaleDuration and leaves the next-sale time untouched.
            SeasonalSaleHandler.SaleDefinition season = seasonalHandler.Running(now, out seasonEnd);
            if (season != null) {
                currentSale = NewSale(season.saleType, App.Player.LastPurchasePrice, seasonEnd, false);
                SaveCurrentSale();
            }
        }
        long next;
        // A missing or unreadable value leaves next at 0, so a regular sale may start at once.
        long.TryParse(PlayerPrefs.GetString(NextSaleKey, "0"), out next);
        if (currentSale == null && next <= now.Ticks) {
            SaleType type;
            if (hackedProgression) {
                // For example, hackedSale 7 gives 7 % 5 = 2, which is vip_reminder, and hackedSale
                // becomes 8.
                type = progression[hackedSale++ % progression.Length];
            } else {
                type = AdsWrapper.IsPurchaser() ? SaleType.normal_sale : SaleType.non_purchasers_reminder;
            }
            StartSale(type, App.Player.LastPurchasePrice);
        }
        return currentSale;
    }

    public void ForceSpecificSale(SaleType type, float price) {
        Load();
        StartSale(type, price);
    }

    public void SaveCurrentSale() {
        string saved = string.Empty;
        if (currentSale != null) {
            // The record is "type|price|endTicks|seen"; the price is written in the invariant
            // culture so Load parses it back the same in any locale.
            saved = string.Join("|", (int)currentSale.saleType, currentSale.price.ToString(CultureInfo.InvariantCulture),
                currentSale.endTime.Ticks, currentSale.seen ? 1 : 0);
        }
        PlayerPrefs.SetString(SaleKey, saved);
        PlayerPrefs.Save();
    }

    public void Reset() {
        currentSale = null;
        loaded = true;
        PlayerPrefs.DeleteKey(SaleKey);
        PlayerPrefs.DeleteKey(NextSaleKey);
    }

    void StartSale(SaleType type, float price) {
        DateTime now = DateTimeCheat.UtcNow;
        currentSale = NewSale(type, price, now + SaleDuration, false);
        // For example, a sale started at 12:00 ends at 12:30, and the next regular sale may start
        // at 12:30 the following day.
        PlayerPrefs.SetString(NextSaleKey, (now + SaleDuration + SaleCooldown).Ticks.ToString());
        SaveCurrentSale();
    }

    Sale NewSale(SaleType type, float price, DateTime end, bool seen) {
        SeasonalSaleHandler.SaleDefinition definition = seasonalHandler.Definition(type);
        if (definition != null) {
            // Set only for types with a seasonal definition; otherwise the earlier definition
            // stays.
            seasonalHandler.saleDefinition = definition;
        }
        return new Sale { saleType = type, price = price, endTime = end, seen = seen, IsSeasonalSale = definition != null };
    }

    void Load() {
        if (loaded) {
            return;
        }
        loaded = true;
        string[] parts = PlayerPrefs.GetString(SaleKey, string.Empty).Split('|');
        // Any other part count, including the single part of an empty string, leaves no sale
        // loaded.
        if (parts.Length == 4) {
            currentSale = NewSale((SaleType)int.Parse(parts[0]), float.Parse(parts[1], CultureInfo.InvariantCulture),
                new DateTime(long.Parse(parts[2]), DateTimeKind.Utc), parts[3] == "1");
        }
    }
}
