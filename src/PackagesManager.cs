/*
 * Serves the store's package catalog. On first access the embedded JSON text is parsed into lists
 * of Package keyed by consumable type, and the result is cached for later calls. Lookups go by
 * type, by index within a type, or by id across all types. Numeric fields are read through Number,
 * which PurchaseModel also uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using pririto.storage;

public static class PackagesManager {
    /// <summary>
    /// One catalog entry; reads such as getString come from JsonDictionary.
    /// </summary>
    public class Package : JsonDictionary {
        public Package(IDictionary<string, object> values) : base(values) {
        }

        public float getFloat(string key, float defaultValue) {
            // A missing or null key returns defaultValue after converting it to decimal and back
            // to float.
            return (float)Number(this, key, (decimal)defaultValue);
        }
    }

    // The store's packages by consumable type, cheapest first; amounts in credits, prices in dollars.
    // The no-ads upgrade stands in a group of its own, so no store tab lists it.
    const string Catalog = @"{
        ""credits"": [
            {""id"": ""credits_199"", ""type"": ""credits"", ""sale_price"": 1.99, ""credits"": 10000, ""commands"": [""process_sale"", ""show_sale_after_store""]},
            {""id"": ""credits_499"", ""type"": ""credits"", ""sale_price"": 4.99, ""credits"": 27500, ""commands"": [""process_sale"", ""show_sale_after_store""]},
            {""id"": ""credits_999"", ""type"": ""credits"", ""sale_price"": 9.99, ""credits"": 60000, ""commands"": [""process_sale"", ""show_sale_after_store""]},
            {""id"": ""credits_1999"", ""type"": ""credits"", ""sale_price"": 19.99, ""credits"": 130000, ""commands"": [""process_sale"", ""show_sale_after_store""]},
            {""id"": ""credits_4999"", ""type"": ""credits"", ""sale_price"": 49.99, ""credits"": 350000, ""commands"": [""process_sale"", ""show_sale_after_store""]},
            {""id"": ""credits_9999"", ""type"": ""credits"", ""sale_price"": 99.99, ""credits"": 800000, ""commands"": [""process_sale"", ""show_sale_after_store""]}
        ],
        ""sale"": [
            {""id"": ""sale_199"", ""type"": ""sale"", ""sale_price"": 1.99, ""credits"": 20000},
            {""id"": ""sale_499"", ""type"": ""sale"", ""sale_price"": 4.99, ""credits"": 55000},
            {""id"": ""sale_999"", ""type"": ""sale"", ""sale_price"": 9.99, ""credits"": 120000},
            {""id"": ""sale_1999"", ""type"": ""sale"", ""sale_price"": 19.99, ""credits"": 260000}
        ],
        ""special"": [
            {""id"": ""special_wheel_3"", ""type"": ""special"", ""sale_price"": 1.99, ""chances"": 3},
            {""id"": ""special_wheel_10"", ""type"": ""special"", ""sale_price"": 4.99, ""chances"": 10},
            {""id"": ""special_wheel_25"", ""type"": ""special"", ""sale_price"": 9.99, ""chances"": 25},
            {""id"": ""special_jackpot1_wedge"", ""type"": ""special"", ""sale_price"": 4.99, ""chances"": 1}
        ],
        ""upgrades"": [
            {""id"": ""no_ads_upgrade"", ""type"": ""credits"", ""sale_price"": 2.99, ""commands"": [""show_remove_ads_message""]}
        ]
    }";

    /// <summary>
    /// Null until All is first read, then the parsed catalog. GetPackages hands out these very
    /// lists, so a caller that changes one changes the catalog for everyone.
    /// </summary>
    static Dictionary<string, List<Package>> packages;

    static Dictionary<string, List<Package>> All {
        get {
            if (packages == null) {
                packages = new Dictionary<string, List<Package>>();
                // Each top-level key (credits, sale, special, upgrades) becomes a type, and its
                // array becomes a list in catalog order. The casts expect every value to be a list
                // of objects; anything else throws InvalidCastException.
                foreach (KeyValuePair<string, object> type in new JsonDictionary(Catalog)) {
                    List<Package> list = new List<Package>();
                    foreach (object package in (List<object>)type.Value) {
                        list.Add(new Package((Dictionary<string, object>)package));
                    }
                    packages[type.Key] = list;
                }
            }
            return packages;
        }
    }

    public static decimal Number(JsonDictionary package, string key, decimal defaultValue) {
        object value;
        // An absent key, or one holding null, yields defaultValue. Otherwise the value is
        // converted with invariant culture, so the string "2.5" also gives 2.5, while text that is
        // not a number throws.
        return package.TryGetValue(key, out value) && value != null ? Convert.ToDecimal(value, CultureInfo.InvariantCulture) : defaultValue;
    }

    public static List<Package> GetPackages(string type) {
        List<Package> list;
        // An unknown type gives a fresh empty list, never null, and that list is not stored in the
        // catalog.
        return All.TryGetValue(type, out list) ? list : new List<Package>();
    }

    public static Package GetPackageById(string id) {
        foreach (List<Package> list in All.Values) {
            // Searches the types one by one and returns the first entry whose id matches, or null
            // when none does.
            Package package = list.Find(p => p.getString("id", null) == id);
            if (package != null) {
                return package;
            }
        }
        return null;
    }

    public static Package GetPackageByIndex(string type, int index) {
        // Throws ArgumentOutOfRangeException when index falls outside the type's list; for an
        // unknown type the list is empty, so any index throws.
        return GetPackages(type)[index];
    }

    public static decimal GetCreditsAmountByIndex(string type, int index) {
        // For example, type credits with index 2 reads credits_999 and returns 60000. An entry
        // without credits, such as special_wheel_3, gives 0.
        return Number(GetPackageByIndex(type, index), "credits", 0m);
    }
}
