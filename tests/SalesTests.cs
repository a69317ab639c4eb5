/*
 * Tests for the sale-window flow. Each test calls NewLobby, which resets the host, the clock
 * offset, the scene and the purchase totals, and registers the sale prefabs as resources. The test
 * then drives frames and checks which windows are active under the manager's sales camera and what
 * is saved under the current_sale preference. Lobby reads this state back by walking the camera's
 * children, so a window counts as loaded once it exists there and as shown only while it is
 * active. The tests cover the scheduled start-up sale, every sale type, deep-link promos with
 * purchases, and the lobby sales button's countdown and styles.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static DoubleUpTests;
using static ScenePart;

public class SalesTests {

    /// <summary>
    /// The order matters to EachSaleTypeGetsItsWindowLoadedOnce, which pairs types[i] with names[i
    /// % names.Length]. For example, TimedSale2_Tournament at index 5 maps to
    /// SaleWindow_LimitedTimeOffers, and the seventh type wraps back to index 0.
    /// </summary>
    static readonly string[] names = { "SaleWindow_Default", "ReminderWindow_non_purchasers_reminder", "ReminderWindow_vip_reminder",
        "game_of_the_week", "black_friday", "SaleWindow_LimitedTimeOffers" };

    // The sale window prefabs, sales trigger and subscription window registered as assets, and the manager with its camera.
    internal class Lobby {
        public SaleWindowManager manager;
        GameObject salesCamera;

        public Lobby() {
            // The static initialized flag is cleared through reflection, so a new manager runs its
            // one-time setup again in every test instead of seeing the previous test's state. The
            // shared SalesHandler instance is cleared for the same reason.
            typeof(SaleWindowManager).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            DefaultHandler<SalesHandler>.Instance.Reset();
            foreach (string name in names) {
                SaleWindow window = Prefab(SaleWindowManager.folder + name).AddComponent<SaleWindow>();
                // Each prefab gets Countdown and Price label children wired into its fields, and
                // Label later finds them by these child names.
                Set(window, "countdownLabel", Child<UILabel>(window.gameObject, "Countdown"));
                Set(window, "priceLabel", Child<UILabel>(window.gameObject, "Price"));
            }
            Prefab("SalesTrigger").AddComponent<SalesTrigger>();
            Prefab("SubscriptionWindow").AddComponent<SubscriptionWindow>();
            manager = new GameObject("SaleWindowManager").AddComponent<SaleWindowManager>();
            // Shown, Loaded and Label read only this camera's children, so every window the
            // manager opens is expected to end up under it.
            salesCamera = Set(manager, "salesCamera", Child(manager.gameObject, "SalesCamera"));
        }

        /// <summary>
        /// The object is named after the text that follows the last '/'. For example,
        /// "a/b/black_friday" gives "black_friday", and a path with no '/' keeps its whole text
        /// because LastIndexOf returns -1. The template is kept inactive so that components added
        /// to it do not wake on the template itself.
        /// </summary>
        static GameObject Prefab(string path) {
            GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            prefab.SetActive(false);
            Resources.Register(path, prefab);
            return prefab;
        }

        /// <summary>
        /// Only active children are listed, in hierarchy order, so a window that was loaded and
        /// then hidden does not appear.
        /// </summary>
        public List<string> Shown() {
            List<string> shown = new List<string>();
            foreach (Transform t in salesCamera.transform) {
                if (t.gameObject.activeSelf) shown.Add(t.name);
            }
            return shown;
        }

        /// <summary>
        /// Every child is counted, active or not, so a window that is reused rather than loaded
        /// again keeps the count at one per prefab.
        /// </summary>
        public int Loaded() {
            int loaded = 0;
            foreach (Transform t in salesCamera.transform) loaded++;
            return loaded;
        }

        public string Label(string window, string label) {
            // This throws if the window was never loaded, because Find returns null.
            return salesCamera.transform.Find(window).Find(label).GetComponent<UILabel>().text;
        }
    }

    static void AssertShownAndSaved(Lobby lobby, SaleType type, params string[] shown) {
        // The list is compared exactly, order included, so an empty shown list asserts that
        // nothing is active.
        Assert.Equal(shown, lobby.Shown());
        // The saved preference must read the sale type's integer value, then '|', any text, and a
        // final "|1".
        Assert.Matches("^" + (int)type + "\\|.*\\|1$", PlayerPrefs.GetString("current_sale"));
    }

    static Lobby NewLobby() {
        Host.Reset();
        DateTimeCheat.Days = 0;
        Game.currentScene = Game.GameScenes.mainMenu;
        // Zero totals make the player a non-purchaser, which is why the first test expects the
        // non-purchasers reminder.
        App.Player.TotalPurchase = App.Player.LastPurchasePrice = 0;
        return new Lobby();
    }

    [Fact]
    public void AtStartTheScheduledSaleShowsOnceInTheLobby() {
        Lobby lobby = NewLobby();
        Host.RunFrame(0.1f);
        // Nothing shows on the first frame, and the scheduled sale appears only after more time
        // has run.
        Assert.Empty(lobby.Shown());

        Run(2.2f);
        AssertShownAndSaved(lobby, SaleType.non_purchasers_reminder, "ReminderWindow_non_purchasers_reminder");
        Assert.Equal("$1.99", lobby.Label("ReminderWindow_non_purchasers_reminder", "Price"));
        // The pattern accepts 00:29:50 through 00:29:59, so the offer lasts thirty minutes and at
        // most seconds have passed.
        Assert.Matches("^00:29:5\\d$", lobby.Label("ReminderWindow_non_purchasers_reminder", "Countdown"));
        lobby.manager.CloseCurrentWindow();
        // Seven more seconds with nothing shown confirms that the scheduled sale appears once per
        // lobby.
        Run(7f);
        Assert.Empty(lobby.Shown());

        GameObject second = new GameObject("SaleWindowManager");
        second.AddComponent<SaleWindowManager>();
        Host.RunFrame(0.1f);
        // Unity's bool conversion on a destroyed GameObject is false, so this asserts that a
        // second manager is removed within one frame.
        Assert.False(second);
    }

    [Fact]
    public void EachSaleTypeGetsItsWindowLoadedOnce() {
        Lobby lobby = NewLobby();
        SaleType[] types = { SaleType.normal_sale, SaleType.non_purchasers_reminder, SaleType.vip_reminder, SaleType.game_of_the_week, SaleType.black_friday, SaleType.TimedSale2_Tournament, SaleType.normal_sale };
        for (int i = 0; i < types.Length; i++) {
            lobby.manager.SetSaleAndShow(types[i]);
            // Exactly one name is shown after each call, so each new sale hides the previous
            // window.
            AssertShownAndSaved(lobby, types[i], names[i % names.Length]);
        }
        // Seven calls load six windows, because the repeated normal_sale reuses the window that is
        // already loaded.
        Assert.Equal(names.Length, lobby.Loaded());
        lobby.manager.SetSaleAndShow(SaleType.subscription);
        // A subscription shows no window under the sales camera but is still saved, and it opens
        // the subscription popup instead.
        AssertShownAndSaved(lobby, SaleType.subscription);
        Assert.True(ConnectionlessPopupManager.GetWindow<SubscriptionWindow>().gameObject.activeSelf);
    }

    [Fact]
    public void DeepLinkPromoThenPurchaseFailsAndAStorePurchaseShowsTheSale() {
        Lobby lobby = NewLobby();
        DeeplinkComponent.Promo = SaleType.game_of_the_week;
        Run(2.5f);
        Assert.Equal(new[] { "game_of_the_week" }, lobby.Shown());
        // The promo is consumed once its window is shown.
        Assert.Equal(SaleType.none, DeeplinkComponent.Promo);

        List<string> failed = new List<string>();
        Action<NativePurchase> failure = p => failed.Add(p.Sku);
        // The same delegate is passed for both callbacks, so the SKU is recorded whichever one
        // fires.
        App.Purchases.addPurchaseListener(failure, failure);
        lobby.manager.Purchase();
        // The listener is removed before asserting, so later purchases in other tests do not
        // append to this list.
        App.Purchases.RemovePurchaseListeners(failure, failure);
        Assert.Equal(new[] { "sale_199" }, failed);
        Assert.Empty(lobby.Shown());

        // Closing the store after a package purchase brings the sale window back.
        lobby.manager.OnStoreClose(new PurchaseModel(PackagesManager.GetPackageById("credits_199")));
        Assert.Equal(new[] { "game_of_the_week" }, lobby.Shown());
    }

    [Fact]
    public void TheSalesButtonCountsDownInTheSalesStyle() {
        Lobby lobby = NewLobby();
        App.StoreConfig.SubscriptionsEnabled = true;
        // The colour theme is registered under this path so that ApplyGameColorTheme can load it
        // when the button activates.
        Resources.Register("game/TAR/ColorTheme_TAR", ScriptableObject.CreateInstance<GameColorTheme>());
        GameObject root = new GameObject("SalesButton");
        root.SetActive(false);
        SalesButton button = root.AddComponent<SalesButton>();
        GameObject body = Child(root, "Button");
        GameObject other = Set(button, "otherSalesLabelGroup", Child(body, "Other"));
        GameObject seasonal = Set(button, "seasonalSalesLabelGroup", Child(body, "Seasonal"));
        UILabel countdown = Set(button, "countdownLabel", other.AddComponent<UILabel>());
        UILabel saleLabel = Set(button, "saleLabel", Child<UILabel>(other, "Sale"));
        UILabel seasonalCountdown = Set(button, "seasonalCountdownLabel", seasonal.AddComponent<UILabel>());
        UISprite icon = Set(button, "seasonalSaleIcon", Child<UISprite>(seasonal, "Icon"));
        Set(button, "seasonalSaleLabel", Child<UILabel>(seasonal, "Sale"));
        UISprite background = Set(button, "background", body.AddComponent<UISprite>());
        body.AddComponent<ApplyGameColorTheme>();
        root.SetActive(true);
        // Until a sale is running, the button's body stays hidden.
        Assert.False(body.activeSelf);

        Run(3.5f);
        Assert.True(other.activeSelf && !seasonal.activeSelf);
        Assert.Matches("^00:29:5\\d$", countdown.text);
        Assert.Equal("sale_upper", saleLabel.text);
        Assert.Equal(GameColorTheme.currentGameColorTheme.GetColor(GameColorTheme.GameColorThemeSettings.ButtonDefault), background.color);

        lobby.manager.SetSaleAndShow(SaleType.subscription);
        Run(1.5f);
        // During a subscription sale the label switches to DEAL.
        Assert.Equal("DEAL", saleLabel.text);

        // An offset of 1/24 days is one hour, which is past the thirty-minute offer, so the button
        // hides.
        DateTimeCheat.Days = 1 / 24.0;
        Run(1.5f);
        Assert.False(body.activeSelf);

        // Black Friday 2026 runs from Friday 27 November to the end of Monday 30 November.
        DateTimeCheat.Days = (new DateTime(2026, 11, 28, 12, 0, 0, DateTimeKind.Utc) - DateTime.UtcNow).TotalDays;
        Run(1.5f);
        // The offset is cleared before asserting so that later frames and tests run on the real
        // clock.
        DateTimeCheat.Days = 0;
        Assert.True(seasonal.activeSelf && !other.activeSelf);
        // Midday on the sale's second day leaves two days and twelve hours until its end. Less the
        // few seconds already run, that reads as 02:11:59:5x in days, hours, minutes and seconds.
        Assert.Matches("^02:11:59:5\\d$", seasonalCountdown.text);
        Assert.Equal("sale_icon_black_friday", icon.spriteName);
        Assert.Equal(Color.black, background.color);
        // The store config is static, so the flag is switched back off for the tests that follow.
        App.StoreConfig.SubscriptionsEnabled = false;
    }
}
