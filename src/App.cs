// The game's core: its player, settings and services.
using System;
using System.Collections.Generic;
using System.Net.Http;
using MiniJSON;
using pririto.storage;
using UnityEngine;

public static class App {

    private static Player player;

    // Loaded from PlayerPrefs on first use.
    public static Player Player {
        get {
            if (player == null) {
                player = new Player();
            }
            return player;
        }
    }

    public static readonly PurchaseService Purchases = new PurchaseService();

    // Stand-in for the billing service: it answers unpaid, so the failure listeners are called; only test code sets Paid.
    public class PurchaseService {
        private readonly List<Action<NativePurchase>> completedListeners = new List<Action<NativePurchase>>();
        private readonly List<Action<NativePurchase>> failedListeners = new List<Action<NativePurchase>>();

        public bool Paid;

        public void addPurchaseListener(Action<NativePurchase> completed, Action<NativePurchase> failed) {
            completedListeners.Add(completed);
            failedListeners.Add(failed);
        }

        public void RemovePurchaseListeners(Action<NativePurchase> completed, Action<NativePurchase> failed) {
            completedListeners.Remove(completed);
            failedListeners.Remove(failed);
        }

        public void Purchase(NativePurchase purchase) {
            foreach (Action<NativePurchase> listener in (Paid ? completedListeners : failedListeners).ToArray()) {
                listener(purchase);
            }
        }
    }

    public static class Config {
        public static string gameName = "TAR";
        public static string gamePathName = "TAR";
        public static string umbrellaGameName = "GAME1";

        // Base URL of the game's server; none is configured, so requests answer null.
        public static string serverUrl = null;

        public static string recommenderUrl = string.Empty;
        public static string twitterViralText = "I'm winning big on the slots, come spin with me!";
        public static string smsViralText = "Come spin the slots with me!";
        public static string emailSubjectViralText = "Come play slots with me";
        public static string emailBodyViralText = "I'm playing slots and thought you would like it too.";

        private static readonly Dictionary<string, string> keys = new Dictionary<string, string> {
            { "noAdsUpgrade", "no_ads_upgrade" }
        };

        // The product id configured under name, or null.
        public static string Key(string name) {
            string key;
            return keys.TryGetValue(name, out key) ? key : null;
        }
    }

    public static class StoreConfig {
        public static bool scratchCardEnabled = false;
        public static bool SubscriptionsEnabled = false;

        private static GameCurrencyTheme currencyTheme;

        // The game's "CurrencyTheme_" + game path asset, or the default theme when none is registered.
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

    // Analytics stand-in: the service is not rebuilt, so what is tracked is only recorded here.
    public static class Tracker {
        public static readonly List<string> Tracked = new List<string>();

        public static void track(string eventName, Dictionary<string, object> parameters = null, bool timed = false) {
            Tracked.Add(eventName);
        }
    }

    public static class ApiRequester {
        public static bool Reachable() {
            return !string.IsNullOrEmpty(Config.serverUrl);
        }

        // Calls back with the path and the JSON object answered, or null with no server or on failure
        // (the one caller asks for no retry and no error log).
        public static void DoGet(string path, Action<string, Dictionary<string, object>> callback, bool retry, bool logErrors) {
            Dictionary<string, object> data = null;
            if (Reachable()) {
                try {
                    using (HttpClient client = new HttpClient()) {
                        data = Json.Deserialize(client.GetStringAsync(Config.serverUrl + path).Result) as Dictionary<string, object>;
                    }
                }
                catch (Exception) {
                }
            }
            callback(path, data);
        }
    }

    public static class Storage {
        private const string KNOBS_KEY = "knobs";

        // The settings the server last sent, kept as JSON in PlayerPrefs.
        public static Knobs getKnobs() {
            return new Knobs(PlayerPrefs.GetString(KNOBS_KEY, "{}"));
        }

        public class Knobs : JsonDictionary {
            public Knobs(string json) : base(json) {
            }

            // The "news_flash" settings (message, expiration), or null when none are set.
            public JsonDictionary getNewsFlashConfiguration() {
                object value;
                TryGetValue("news_flash", out value);
                Dictionary<string, object> newsFlash = value as Dictionary<string, object>;
                return newsFlash != null ? new JsonDictionary(newsFlash) : null;
            }
        }
    }
}
