using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SalesTests {

    static readonly string[] windowNames = {
        "SaleWindow_Default", "ReminderWindow_non_purchasers_reminder", "ReminderWindow_vip_reminder",
        "game_of_the_week", "black_friday", "SaleWindow_LimitedTimeOffers"
    };

    // The sale windows' prefabs registered as the asset database holds them, the sales trigger and the
    // subscription window, and the manager with its sales camera, as the first scene holds them.
    internal class Lobby {
        public SaleWindowManager manager;
        public GameObject salesCamera;
        public GameObject background;

        public Lobby() {
            typeof(SaleWindowManager).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            DefaultHandler<SalesHandler>.Instance.Reset();
            foreach (string name in windowNames) {
                GameObject prefab = new GameObject(name);
                prefab.SetActive(false);
                SaleWindow window = prefab.AddComponent<SaleWindow>();
                DoubleUpTests.Set(window, "countdownLabel", Child(prefab, "Countdown").AddComponent<UILabel>());
                DoubleUpTests.Set(window, "priceLabel", Child(prefab, "Price").AddComponent<UILabel>());
                Resources.Register(SaleWindowManager.folder + name, prefab);
            }
            Register<SalesTrigger>();
            Register<SubscriptionWindow>();

            GameObject root = new GameObject("SaleWindowManager");
            manager = root.AddComponent<SaleWindowManager>();
            salesCamera = DoubleUpTests.Set(manager, "salesCamera", Child(root, "SalesCamera"));
            background = Child(root, "Background");
            background.SetActive(false);
            manager.background = background.AddComponent<UIPanel>();
        }

        static void Register<T>() where T : Component {
            GameObject prefab = new GameObject(typeof(T).Name);
            prefab.SetActive(false);
            prefab.AddComponent<T>();
            Resources.Register(typeof(T).Name, prefab);
        }

        public SaleWindow Window(string name) {
            Transform t = salesCamera.transform.Find(name);
            return t != null ? t.GetComponent<SaleWindow>() : null;
        }

        // The names of the sale windows shown now.
        public List<string> Shown() {
            List<string> shown = new List<string>();
            foreach (Transform t in salesCamera.transform) {
                if (t.gameObject.activeSelf) shown.Add(t.name);
            }
            return shown;
        }
    }

    static GameObject Child(GameObject parent, string name) {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static void Run(float seconds) {
        for (float t = 0; t < seconds; t += 0.1f) {
            Host.RunFrame(0.1f);
        }
    }

    static string SavedSale() {
        return PlayerPrefs.GetString("current_sale");
    }

    static void AssertSaved(SaleType type, bool seen) {
        Assert.StartsWith((int)type + "|", SavedSale());
        Assert.EndsWith(seen ? "|1" : "|0", SavedSale());
    }

    static Lobby NewLobby() {
        Host.Reset();
        DateTimeCheat.Days = 0;
        Game.currentScene = Game.GameScenes.mainMenu;
        DeeplinkComponent.Promo = SaleType.none;
        App.Player.TotalPurchase = 0;
        App.Player.LastPurchasePrice = 0;
        return new Lobby();
    }

    [Fact]
    public void AtStartTheScheduledSaleShowsOnceInTheLobby() {
        Lobby lobby = NewLobby();
        Host.RunFrame(0.1f);
        Assert.Empty(lobby.Shown());

        Run(2.2f);
        Assert.Equal(new[] { "ReminderWindow_non_purchasers_reminder" }, lobby.Shown());
        Assert.True(lobby.background.activeSelf);
        SaleWindow window = lobby.Window("ReminderWindow_non_purchasers_reminder");
        Assert.Equal("$1.99", window.transform.Find("Price").GetComponent<UILabel>().text);
        Assert.Matches("^00:29:5\\d$", window.transform.Find("Countdown").GetComponent<UILabel>().text);
        AssertSaved(SaleType.non_purchasers_reminder, true);

        lobby.manager.CloseCurrentWindow();
        Assert.Empty(lobby.Shown());
        Assert.False(lobby.background.activeSelf);
        Run(7f);
        Assert.Empty(lobby.Shown());

        GameObject second = new GameObject("SaleWindowManager");
        second.AddComponent<SaleWindowManager>();
        Host.RunFrame(0.1f);
        Assert.False(second);
        Assert.Same(lobby.manager, SaleWindowManager.Instance);
    }

    [Fact]
    public void EachSaleTypeGetsItsWindowLoadedOnce() {
        Lobby lobby = NewLobby();
        Run(2.5f);
        SaleType[] types = { SaleType.normal_sale, SaleType.vip_reminder, SaleType.game_of_the_week, SaleType.black_friday, SaleType.TimedSale2_Tournament };
        for (int i = 0; i < types.Length; i++) {
            lobby.manager.SetSaleAndShow(types[i]);
            Assert.Equal(new[] { windowNames[i == 0 ? 0 : i + 1] }, lobby.Shown());
            AssertSaved(types[i], true);
        }
        SaleWindow first = lobby.Window("SaleWindow_Default");
        lobby.manager.SetSaleAndShow(SaleType.normal_sale);
        Assert.Same(first, lobby.Window("SaleWindow_Default"));
        int loaded = 0;
        foreach (Transform t in lobby.salesCamera.transform) loaded++;
        Assert.Equal(windowNames.Length, loaded);

        lobby.manager.SetSaleAndShow(SaleType.subscription);
        Assert.Empty(lobby.Shown());
        Assert.True(ConnectionlessPopupManager.GetWindow<SubscriptionWindow>().gameObject.activeSelf);
        AssertSaved(SaleType.subscription, true);
    }

    [Fact]
    public void DeepLinkPromoPurchaseFailureAndStoreClose() {
        Lobby lobby = NewLobby();
        DeeplinkComponent.Promo = SaleType.game_of_the_week;
        Run(2.5f);
        Assert.Equal(new[] { "game_of_the_week" }, lobby.Shown());
        Assert.Equal(SaleType.none, DeeplinkComponent.Promo);

        List<string> failed = new List<string>();
        Action<NativePurchase> completed = p => failed.Add("paid " + p.Sku);
        Action<NativePurchase> failure = p => failed.Add(p.Sku);
        App.Purchases.addPurchaseListener(completed, failure);
        decimal credits = App.Player.credits;
        lobby.manager.Purchase();
        App.Purchases.RemovePurchaseListeners(completed, failure);
        Assert.Equal(new[] { "sale_199" }, failed);
        Assert.Empty(lobby.Shown());
        Assert.Equal(credits, App.Player.credits);

        lobby.manager.OnStoreClose(new PurchaseModel(PackagesManager.GetPackageById("credits_199")));
        Assert.Equal(new[] { "game_of_the_week" }, lobby.Shown());
        lobby.manager.CloseCurrentWindow();
        lobby.manager.OnStoreClose(new PurchaseModel());
        Assert.Empty(lobby.Shown());
    }

    [Fact]
    public void TheSalesButtonCountsDownInTheSalesStyle() {
        Lobby lobby = NewLobby();
        App.StoreConfig.SubscriptionsEnabled = true;
        GameColorTheme theme = ScriptableObject.CreateInstance<GameColorTheme>();
        theme.buttonDefault = new Color(1f, 0f, 0f);
        Resources.Register("game/TAR/ColorTheme_TAR", theme);

        GameObject root = new GameObject("SalesButton");
        root.SetActive(false);
        SalesButton button = root.AddComponent<SalesButton>();
        GameObject body = Child(root, "Button");
        GameObject other = DoubleUpTests.Set(button, "otherSalesLabelGroup", Child(body, "Other"));
        UILabel countdown = DoubleUpTests.Set(button, "countdownLabel", Child(other, "Countdown").AddComponent<UILabel>());
        UILabel saleLabel = DoubleUpTests.Set(button, "saleLabel", Child(other, "Sale").AddComponent<UILabel>());
        GameObject seasonal = DoubleUpTests.Set(button, "seasonalSalesLabelGroup", Child(body, "Seasonal"));
        UISprite icon = DoubleUpTests.Set(button, "seasonalSaleIcon", Child(seasonal, "Icon").AddComponent<UISprite>());
        UILabel seasonalCountdown = DoubleUpTests.Set(button, "seasonalCountdownLabel", Child(seasonal, "Countdown").AddComponent<UILabel>());
        DoubleUpTests.Set(button, "seasonalSaleLabel", Child(seasonal, "Sale").AddComponent<UILabel>());
        UISprite background = DoubleUpTests.Set(button, "background", Child(body, "Background").AddComponent<UISprite>());
        background.gameObject.AddComponent<ApplyGameColorTheme>();
        root.SetActive(true);
        Assert.False(body.activeSelf);

        Run(3.5f);
        Assert.True(body.activeSelf);
        Assert.True(other.activeSelf);
        Assert.False(seasonal.activeSelf);
        Assert.Matches("^00:29:5\\d$", countdown.text);
        Assert.Equal("sale_upper", saleLabel.text);
        Assert.Equal(GameColorTheme.currentGameColorTheme.GetColor(GameColorTheme.GameColorThemeSettings.ButtonDefault), background.color);

        lobby.manager.SetSaleAndShow(SaleType.subscription);
        Run(1.5f);
        Assert.Equal("DEAL", saleLabel.text);

        lobby.manager.SetSaleAndShow(SaleType.black_friday);
        Run(1.5f);
        Assert.True(seasonal.activeSelf);
        Assert.False(other.activeSelf);
        Assert.Matches("^00:00:29:5\\d$", seasonalCountdown.text);
        Assert.Equal("sale_icon_black_friday", icon.spriteName);
        Assert.Equal(Color.black, background.color);

        DateTimeCheat.Days = 1 / 24.0;
        Run(1.5f);
        DateTimeCheat.Days = 0;
        Assert.False(body.activeSelf);
        App.StoreConfig.SubscriptionsEnabled = false;
    }

    [Fact]
    public void BlackFridayRunsFromTheFourthFridayOfNovemberAndTheSeenFlagIsKept() {
        NewLobby();
        DateTimeCheat.Days = (new DateTime(2026, 11, 28, 12, 0, 0, DateTimeKind.Utc) - DateTime.UtcNow).TotalDays;
        Sale sale = DefaultHandler<SalesHandler>.Instance.GetCurrentSale();
        Assert.Equal(SaleType.black_friday, sale.saleType);
        Assert.True(sale.IsSeasonalSale);
        Assert.Equal(new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc), sale.endTime);

        sale.seen = true;
        DefaultHandler<SalesHandler>.Instance.SaveCurrentSale();
        Sale loaded = new SalesHandler().GetCurrentSale();
        Assert.Equal(SaleType.black_friday, loaded.saleType);
        Assert.True(loaded.seen);

        DateTimeCheat.Days = (new DateTime(2026, 11, 26, 12, 0, 0, DateTimeKind.Utc) - DateTime.UtcNow).TotalDays;
        DefaultHandler<SalesHandler>.Instance.Reset();
        Assert.Equal(SaleType.non_purchasers_reminder, DefaultHandler<SalesHandler>.Instance.GetCurrentSale().saleType);
        DateTimeCheat.Days = 0;
    }
}
