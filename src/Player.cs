/*
 * Reads each field from its own PlayerPrefs key, with a default for a fresh install. Decimals,
 * longs and floats are kept as invariant-culture strings, so their text format doesn't depend on
 * the device locale and longs can exceed int range. Dates are stored as UTC tick counts and stats
 * as one JSON object. Construction also stamps the load time and hands the level to Economy;
 * SaveState writes every field back and flushes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using UnityEngine;

// The player's state, loaded from PlayerPrefs when created and stored there by SaveState.
public class Player {

    private const string CREDITS_KEY = "player_credits";
    private const string LEVEL_KEY = "player_level";
    private const string EXPERIENCE_KEY = "player_experience";
    private const string EMAIL_KEY = "player_email";
    private const string VIP_POINTS_KEY = "player_vip_points";
    private const string TOTAL_PURCHASE_KEY = "player_total_purchase";
    private const string LAST_PURCHASE_PRICE_KEY = "player_last_purchase_price";
    private const string MAX_ITEM_PURCHASED_KEY = "player_max_item_purchased";
    private const string LAST_DAILY_CREDITS_KEY = "player_last_daily_credits";
    private const string LAST_PURCHASE_KEY = "player_last_purchase";
    private const string LAST_LOAD_KEY = "player_last_load";
    private const string STATS_KEY = "player_stats";
    private const string TOURNAMENT_WINS_KEY = "player_tournament_wins";

    /// <summary>
    /// Tick zero in UTC, the default for any date never recorded, so every real date compares later
    /// than it.
    /// </summary>
    private static readonly DateTime NEVER = new DateTime(0, DateTimeKind.Utc);

    public class PlayerProperties {
        public int TournamentWins;
    }

    public decimal credits;
    public int level;
    public long experience;
    public string Email;
    public int VipPoints;
    public float TotalPurchase;
    public float LastPurchasePrice;
    // Id of the largest item purchased; " " when none was.
    public string MaxItemPurchased;
    public DateTime last_daily_credits;
    public DateTime last_purchase;
    // When the player was loaded before this session (now for a new player).
    public DateTime lastLoad;
    public bool isNew;

    /// <summary>
    /// Stat counts by name, loaded from and saved to a single JSON object.
    /// </summary>
    public Dictionary<string, int> PLAYER_STATS = new Dictionary<string, int>();
    public PlayerProperties Properties = new PlayerProperties();

    public Player() {
        // A player counts as new only when no credits were ever saved; the other keys play no
        // part.
        isNew = !PlayerPrefs.HasKey(CREDITS_KEY);
        // The default from Economy.initialCredits is formatted and parsed back with invariant
        // culture, so it takes the same path as a stored value.
        credits = decimal.Parse(PlayerPrefs.GetString(CREDITS_KEY, Economy.initialCredits.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        level = PlayerPrefs.GetInt(LEVEL_KEY, 1);
        experience = long.Parse(PlayerPrefs.GetString(EXPERIENCE_KEY, "0"), CultureInfo.InvariantCulture);
        Email = PlayerPrefs.GetString(EMAIL_KEY, string.Empty);
        VipPoints = PlayerPrefs.GetInt(VIP_POINTS_KEY, 0);
        TotalPurchase = float.Parse(PlayerPrefs.GetString(TOTAL_PURCHASE_KEY, "0"), CultureInfo.InvariantCulture);
        LastPurchasePrice = float.Parse(PlayerPrefs.GetString(LAST_PURCHASE_PRICE_KEY, "0"), CultureInfo.InvariantCulture);
        MaxItemPurchased = PlayerPrefs.GetString(MAX_ITEM_PURCHASED_KEY, " ");
        last_daily_credits = LoadDate(LAST_DAILY_CREDITS_KEY, NEVER);
        last_purchase = LoadDate(LAST_PURCHASE_KEY, NEVER);
        Properties.TournamentWins = PlayerPrefs.GetInt(TOURNAMENT_WINS_KEY, 0);

        // Anything other than a JSON object leaves the stats empty. Each value goes through
        // Convert.ToInt32, so a fractional number is rounded to the nearest int.
        Dictionary<string, object> stats = Json.Deserialize(PlayerPrefs.GetString(STATS_KEY, "{}")) as Dictionary<string, object>;
        if (stats != null) {
            foreach (KeyValuePair<string, object> stat in stats) {
                PLAYER_STATS[stat.Key] = Convert.ToInt32(stat.Value);
            }
        }

        DateTime now = DateTime.UtcNow;
        // Reads the previous load time before the next line overwrites it with now; swapping the
        // two lines would make lastLoad always equal now.
        lastLoad = LoadDate(LAST_LOAD_KEY, now);
        // Set but not flushed here; it reaches disk at the next PlayerPrefs.Save, such as the one
        // in SaveState.
        PlayerPrefs.SetString(LAST_LOAD_KEY, now.Ticks.ToString(CultureInfo.InvariantCulture));

        // Hands the loaded level to Economy as the last step of loading.
        Economy.setLevel(level);
    }

    public void AddCredits(decimal amount) {
        // Changes only the in-memory value; credits persist once SaveState runs.
        credits += amount;
    }

    public void SaveState() {
        PlayerPrefs.SetString(CREDITS_KEY, credits.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt(LEVEL_KEY, level);
        PlayerPrefs.SetString(EXPERIENCE_KEY, experience.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetString(EMAIL_KEY, Email);
        PlayerPrefs.SetInt(VIP_POINTS_KEY, VipPoints);
        // The R format writes a float that parses back to the identical value, so 4.99 reads back
        // as the same float.
        PlayerPrefs.SetString(TOTAL_PURCHASE_KEY, TotalPurchase.ToString("R", CultureInfo.InvariantCulture));
        PlayerPrefs.SetString(LAST_PURCHASE_PRICE_KEY, LastPurchasePrice.ToString("R", CultureInfo.InvariantCulture));
        PlayerPrefs.SetString(MAX_ITEM_PURCHASED_KEY, MaxItemPurchased);
        // Stored as a raw tick count; LoadDate reads it back with UTC kind.
        PlayerPrefs.SetString(LAST_DAILY_CREDITS_KEY, last_daily_credits.Ticks.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetString(LAST_PURCHASE_KEY, last_purchase.Ticks.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt(TOURNAMENT_WINS_KEY, Properties.TournamentWins);

        // Copies the int counts into object values, the dictionary form Json.Serialize takes.
        Dictionary<string, object> stats = new Dictionary<string, object>();
        foreach (KeyValuePair<string, int> stat in PLAYER_STATS) {
            stats[stat.Key] = stat.Value;
        }
        PlayerPrefs.SetString(STATS_KEY, Json.Serialize(stats));
        PlayerPrefs.Save();
    }

    private static DateTime LoadDate(string key, DateTime defaultValue) {
        // A present key must hold a tick count; long.Parse throws on any other text.
        return PlayerPrefs.HasKey(key) ? new DateTime(long.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture), DateTimeKind.Utc) : defaultValue;
    }
}
