using System;
using UnityEngine;

// The seasonal sales the game ships with, each on its dates every year.
public class SeasonalSaleHandler {
    public class SaleDefinition {
        public SaleType saleType;
        public int days;
        public Func<int, DateTime> start;
        public bool saleButtonCustomColor;
        public Color saleButtonColor;
        public string saleButtonSpriteName;
    }

    static readonly SaleDefinition[] calendar = {
        // From the fourth Friday of November to the end of the following Monday.
        new SaleDefinition { saleType = SaleType.black_friday, days = 4, start = year => new DateTime(year, 11, 22, 0, 0, 0, DateTimeKind.Utc).AddDays((12 - (int)new DateTime(year, 11, 22).DayOfWeek) % 7),
            saleButtonCustomColor = true, saleButtonColor = Color.black, saleButtonSpriteName = "sale_icon_black_friday" }
    };

    // The definition of the current seasonal sale, set by SalesHandler when one starts.
    public SaleDefinition saleDefinition;

    public SaleDefinition Definition(SaleType type) {
        return Array.Find(calendar, d => d.saleType == type);
    }

    // The seasonal sale running at the time and its end, or null.
    public SaleDefinition Running(DateTime now, out DateTime end) {
        foreach (SaleDefinition definition in calendar) {
            DateTime start = definition.start(now.Year);
            end = start.AddDays(definition.days);
            if (start <= now && now < end) {
                return definition;
            }
        }
        end = now;
        return null;
    }
}
