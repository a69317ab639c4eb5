/*
 * Keeps the player's timed perks in one PlayerPrefs string, with entries separated by semicolons
 * and fields by commas. Every query reads and parses that string afresh through Active, which
 * drops entries whose end time has passed on DateTimeCheat's clock. GiveFreePerk adds or replaces
 * a perk and writes the list back, so expired entries leave storage on the next write.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The limited-time perks the player holds, each until its end time, kept in PlayerPrefs.
public class TimedSalesHandler : DefaultHandler<TimedSalesHandler> {
    const string Key = "timed_sales";

    public bool IsFeatureEnabled = true;

    // Minutes a limited-time offer of the type stays active.
    public static int ChooseDurationForSaleType(SaleType type) {
        // For example, the tournament sale lasts 120 minutes and every other type 60.
        return type == SaleType.TimedSale2_Tournament ? 120 : 60;
    }

    public TimedSale[] GetAllTimedSales() {
        return Active().ToArray();
    }

    public float GetPricePointForLTO(SaleType type) {
        // Priced from the sale package StoreController targets for the player's last purchase
        // price.
        return StoreController.GetTargetPackageToPrice(Consumable.sale, App.Player.LastPurchasePrice).SalePrice;
    }

    public void GiveFreePerk(SaleType type, int minutes, bool isVipPerk) {
        List<TimedSale> sales = Active();
        // At most one perk is kept per type; granting one again replaces the old one and restarts
        // its time.
        sales.RemoveAll(s => s.saleType == type);
        sales.Add(new TimedSale { saleType = type, endTime = DateTimeCheat.UtcNow.AddMinutes(minutes), isVipPerk = isVipPerk });
        Save(sales);
    }

    public void GrantSale(SaleType type, int minutes, float price) {
        // The duration comes from ChooseDurationForSaleType, and the perk is saved as not VIP.
        GiveFreePerk(type, ChooseDurationForSaleType(type), false);
    }

    public bool IsTimedSaleActive(SaleType type) {
        return Active().Exists(s => s.saleType == type);
    }

    public void QAHACK_resetAllLTO() {
        Save(new List<TimedSale>());
    }

    // The saved perks whose end time is still ahead on the game's clock.
    List<TimedSale> Active() {
        List<TimedSale> sales = new List<TimedSale>();
        foreach (string entry in PlayerPrefs.GetString(Key, string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
            string[] parts = entry.Split(',');
            // Each entry reads "type,endTicks,vip"; an entry that does not parse makes int.Parse
            // or long.Parse throw.
            sales.Add(new TimedSale { saleType = (SaleType)int.Parse(parts[0]), endTime = new DateTime(long.Parse(parts[1]), DateTimeKind.Utc), isVipPerk = parts[2] == "1" });
        }
        sales.RemoveAll(s => s.endTime <= DateTimeCheat.UtcNow);
        return sales;
    }

    void Save(List<TimedSale> sales) {
        List<string> entries = new List<string>();
        foreach (TimedSale s in sales) {
            entries.Add((int)s.saleType + "," + s.endTime.Ticks + "," + (s.isVipPerk ? 1 : 0));
        }
        PlayerPrefs.SetString(Key, string.Join(";", entries.ToArray()));
        PlayerPrefs.Save();
    }
}
