// The game's core: its player, settings and services. Tracker stands in for the analytics service
// and Purchases for the billing service (unpaid: every purchase ends in the failure listeners).
using System;
using System.Collections.Generic;
using System.Net.Http;
using MiniJSON;
using pririto.storage;
using UnityEngine;

public static class App {

    private static Player player;

    /// <summary>
    /// The player, loaded from PlayerPrefs on first use.
    /// </summary>
    public static Player Player {
        get {
            if (player == null) {
                player = new Player();
            }
            return player;
        }
    }

    public static readonly PurchaseService Purchases = new PurchaseService();

    public class PurchaseService {
        private readonly List<Action<NativePurchase>> completedListeners = new List<Action<NativePurchase>>();
        private readonly List<Action<NativePurchase>> failedListeners = new List<Action<NativePurchase>>();

        public void addPurchaseListener(Action<NativePurchase> completed, Action<NativePurchase> failed) {
            completedListeners.Add(completed);
            failedListeners.Add(failed);
        }

        public void RemovePurchaseListeners(Action<NativePurchase> completed, Action<NativePurchase> failed) {
            completedListeners.Remove(completed);
            failedListeners.Remove(failed);
        }

        /// <summary>
        /// Billing answers unpaid: the purchase goes to every failure listener.
        /// </summary>
        public void Purchase(NativePurchase purchase) {
            foreach (Action<NativePurchase> failed in failedListeners.ToArray()) {
                failed(purchase);
            }
        }
    }

    public static class Config {
        public static string gameName = "TAR";
        public static string gamePathName = "TAR";
        public static string umbrellaGameName = "GAME1";

        /// <summary>
        /// Base URL of the game's server; none is configured, so requests answer null.
        /// </summary>
        public static string serverUrl = null;

        public static string recommenderUrl = string.Empty;
        public static string twitterViralText = "I'm winning big on the slots, come spin with me!";
        public static string smsViralText = "Come spin the slots with me!";
        public static string emailSubjectViralText = "Come play slots with me";
        public static string emailBodyViralText = "I'm playing slots and thought you would like it too.";

        private static readonly Dictionary<string, string> keys = new Dictionary<string, string> {
            { "noAdsUpgrade", "no_ads_upgrade" }
        };

        /// <summary>
        /// The product id configured under name, or null.
        /// </summary>
        public static string Key(string name) {
            string key;
            return keys.TryGetValue(name, out key) ? key : null;
        }
    }

    public static class StoreConfig {
        public static bool scratchCardEnabled = false;
        public static bool SubscriptionsEnabled = false;

        private static GameCurrencyTheme currencyTheme;

        /// <summary>
        /// The game's currency theme asset ("CurrencyTheme_" + game path in the game's resources),
        /// or the default theme when none is registered.
        /// </summary>
        public static GameCurrencyTheme CurrencyTheme {
            get {
                if (!currencyTheme) {
                    currencyTheme = SlotsResources.Load<GameCurrencyTheme>("CurrencyTheme_" + Config.gamePathName, ".asset", false);
                }
                if (!currencyTheme) {
                    currencyTheme = ScriptableObject.CreateInstance<GameCurrencyTheme>();
                }
                return currencyTheme;
            }
        }
    }

    public static class Tracker {
        /// <summary>
        /// Every tracked event in order: its name, parameters and whether it is timed.
        /// </summary>
        public static readonly List<(string name, Dictionary<string, object> parameters, bool timed)> Tracked = new List<(string, Dictionary<string, object>, bool)>();

        public static void track(string eventName, Dictionary<string, object> parameters = null, bool timed = false) {
            Tracked.Add((eventName, parameters, timed));
        }
    }

    public static class ApiRequester {
        public static bool Reachable() {
            return !string.IsNullOrEmpty(Config.serverUrl);
        }

        /// <summary>
        /// GETs the server URL plus path and calls back with the path and the JSON object of the
        /// answer; with no server, or when the request fails (after one retry if asked), with null.
        /// </summary>
        public static void DoGet(string path, Action<string, Dictionary<string, object>> callback, bool retry, bool logErrors) {
            Dictionary<string, object> data = null;
            if (Reachable()) {
                for (int attempt = 0; attempt < (retry ? 2 : 1) && data == null; attempt++) {
                    try {
                        using (HttpClient client = new HttpClient()) {
                            data = Json.Deserialize(client.GetStringAsync(Config.serverUrl + path).Result) as Dictionary<string, object>;
                        }
                    }
                    catch (Exception e) {
                        if (logErrors) {
                            Debug.LogWarning("GET " + path + " failed: " + e.Message);
                        }
                    }
                }
            }
            callback(path, data);
        }
    }

    public static class Storage {
        private const string KNOBS_KEY = "knobs";

        /// <summary>
        /// The settings the server last sent, kept as JSON in PlayerPrefs.
        /// </summary>
        public static Knobs getKnobs() {
            return new Knobs(new JsonDictionary(PlayerPrefs.GetString(KNOBS_KEY, "{}")));
        }

        public class Knobs {
            private readonly JsonDictionary values;

            public Knobs(JsonDictionary values) {
                this.values = values;
            }

            /// <summary>
            /// The "news_flash" settings (message, expiration), or null when none are set.
            /// </summary>
            public JsonDictionary getNewsFlashConfiguration() {
                object value;
                Dictionary<string, object> newsFlash = values.TryGetValue("news_flash", out value) ? value as Dictionary<string, object> : null;
                return newsFlash != null ? new JsonDictionary(newsFlash) : null;
            }
        }
    }
}
