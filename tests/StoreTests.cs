using System.Linq;
using System.Reflection;
using pririto.storage;
using UnityEngine;
using Xunit;

public class StoreTests {

    StoreViewUI view;
    int purchasesCompleted;

    void OnPurchaseCompleted() {
        purchasesCompleted++;
    }

    static object Get(object owner, string field) {
        return owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }

    static GameObject Go(object owner, string field) {
        object part = Get(owner, field);
        return part as GameObject ?? ((Component)part).gameObject;
    }

    static string Text(object owner, string field) {
        return ((Component)Get(owner, field)).GetComponent<UILabel>().text;
    }

    // A child named after the field of owner that it fills: a GameObject, or one with a T (a UILabel too for a TickUpLabel).
    static T Part<T>(Component owner, string field, GameObject parent = null, bool active = true) where T : Component {
        GameObject go = new GameObject(field);
        go.transform.parent = (parent ?? owner.gameObject).transform;
        go.SetActive(active);
        if (typeof(T) == typeof(TickUpLabel)) go.AddComponent<UILabel>();
        T part = typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
        FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        f.SetValue(owner, f.FieldType == typeof(GameObject) ? go : part);
        return part;
    }

    static T Window<T>(Component owner, string field) where T : Component {
        return Part<T>(owner, field, null, false);
    }

    static void Receipt(StoreReceiptDisplay receipt) {
        Part<UISprite>(receipt, "icon");
        Part<UILabel>(receipt, "amountLabel");
        Part<UILabel>(receipt, "titleLabel");
    }

    // The store root as the scene holds it, built inactive so that its fields are set before Awake.
    void OpenScene(float totalPurchase = 0f) {
        Host.Reset();
        App.Player.TotalPurchase = totalPurchase;
        App.Player.LastPurchasePrice = 0f;
        App.Player.VipPonts = 400;
        App.Player.credits = 0m;
        GameObject root = new GameObject("StoreRoot");
        root.SetActive(false);
        root.AddComponent<StoreRootOnDemand>();
        root.AddComponent<StoreController>();
        view = root.AddComponent<StoreViewUI>();
        Window<Transform>(view, "storeCamera");
        Part<UIButton>(view, "closeButton");
        view.GetType().GetField("itemDisplays", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, Enumerable.Range(0, 3).Select(i => {
            ItemDisplay item = new GameObject("Item" + i).AddComponent<ItemDisplay>();
            item.transform.parent = root.transform;
            Part<UISprite>(item, "icon");
            Part<UILabel>(item, "amountLabel");
            Part<UILabel>(item, "priceLabel");
            return item;
        }).ToArray());
        Window<StoreQueuePlaceHolder>(view, "outOfCreditsWindow");
        Part<UIButton>(view, "outOfCreditsButton", Go(view, "outOfCreditsWindow"));
        Window<Transform>(view, "notificationWindow");
        Part<UILabel>(view, "notificationLabel");
        Window<Transform>(view, "vipWindow");
        Window<Transform>(view, "idolBonusReceipt");
        Window<Transform>(view, "scratchCardWindow");
        Part<UILabel>(view, "scratchCardLabel");
        Receipt(Window<StoreReceiptDisplay>(view, "receiptDisplay"));
        StoreClubReceiptDisplay club = Window<StoreClubReceiptDisplay>(view, "clubReceipt");
        Part<TickUpLabel>(club, "clubPointsAmount");
        Part<UIButton>(club, "collectButton");
        Part<Transform>(Part<StatViewReplicator>(view, "statViewReplicator"), "StatViewDuplicateParent");

        StoreReceiptConsolidated receipt = Window<StoreReceiptConsolidated>(view, "consolidatedReceipt");
        Receipt(Part<StoreReceiptDisplay>(receipt, "storeReceiptDisplay"));
        Part<TickUpLabel>(receipt, "mainValueGainedTicker");
        ParticleSystem particles = Part<ParticleSystem>(receipt, "purchasedParticleSystem");
        particles.gameObject.AddComponent<Renderer>();
        particles.duration = particles.startLifetime = 1f;
        Part<ParticleAttraction>(receipt, "particleAttraction");
        Part<Transform>(receipt, "phonyTicketAnchor");
        Part<UIButton>(receipt, "collectButton");
        Part<TickUpLabel>(receipt, "clubPointsGained", Part<Transform>(receipt, "clubPointsGainedDisplay").gameObject);
        Part<ParticleSystem>(receipt, "clubPointsParticleSystem");
        Part<Transform>(receipt, "clubPointCollectGlow", null, false);
        Part<TickUpLabel>(receipt, "totalClubPoints");
        Part<TickUpLabel>(receipt, "vipPointsGained", Part<Transform>(receipt, "vipPointsGainedDisplay").gameObject);
        Part<TickUpLabel>(receipt, "vipPointsTotal");
        VIPBarDisplay bar = Part<VIPBarDisplay>(receipt, "vipBarDisplay");
        bar.vipLevelLabel = bar.gameObject.AddComponent<UILabel>();
        bar.vipPointsLabel = new GameObject("Points").AddComponent<UILabel>();
        Part<Transform>(receipt, "newVipLevelLabel");
        root.SetActive(true);

        new GameObject("Context").AddComponent<StoreClosedContextHandler>();
        GameObject videos = new GameObject("WatchVideos");
        videos.SetActive(false);
        videos.AddComponent<WatchVideosPopupStandalone>();
        Resources.Register("WatchVideosPopupStandalone", videos);
        Host.RunFrame(0.1f);
    }

    static void Frames(float seconds) {
        for (float t = 0f; t < seconds; t += 0.1f) Host.RunFrame(0.1f);
    }

    static string[] Ids(System.Collections.Generic.List<PurchaseModel> packages) {
        return packages.Select(p => p.Id).ToArray();
    }

    [Fact]
    public void PackagesComeFromTheCatalogueByPriceAndAmount() {
        Host.Reset();
        App.Player.LastPurchasePrice = 0f;
        Assert.Equal(new[] { 1.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f }, StoreController.GetAvailablePricePoints(Consumable.credits));
        // The display window centres on the last purchase price, at least 19.99, with that package last.
        Assert.Equal(new[] { "credits_999", "credits_4999", "credits_1999" }, Ids(StoreController.GetDisplayPurchases(Consumable.credits, 3)));
        App.Player.LastPurchasePrice = 49.99f;
        Assert.Equal(new[] { "credits_1999", "credits_9999", "credits_4999" }, Ids(StoreController.GetDisplayPurchases(Consumable.credits, 3)));
        // At both ends of the catalogue the window slides inwards.
        Assert.Equal(new[] { "credits_499", "credits_999", "credits_199" }, Ids(StoreController.GetNearestPackagesToPrice(Consumable.credits, 0.5f, 3)));
        Assert.Equal(new[] { "credits_1999", "credits_4999", "credits_9999" }, Ids(StoreController.GetNearestPackagesToPrice(Consumable.credits, 500f, 3)));
        Assert.Equal(new[] { "credits_499", "credits_999", "credits_4999", "credits_1999" }, Ids(StoreController.GetNearestPackagesToPrice(Consumable.credits, 15f, 4)));

        Assert.Equal("credits_999", StoreController.GetNearestPackageToAmount(50000).Id);
        Assert.Equal("credits_9999", StoreController.GetNearestPackageToAmount(5000000).Id);
        Assert.Equal("sale_999", StoreController.GetTargetPackageToPrice(Consumable.sale, 4.99f).Id);
        Assert.Equal("sale_1999", StoreController.GetTargetPackageToPrice(Consumable.sale, 50f).Id);

        App.Player.MaxItemPurchased = " ";
        Assert.Null(StoreController.FindLastPurchase());
        App.Player.MaxItemPurchased = "credits_4999";
        Assert.Equal(350000, StoreController.FindLastPurchase().Credits);

        PurchaseModel free = new GameObject("Store").AddComponent<StoreController>().GetFreeNewUserPackage();
        Assert.Equal(new object[] { "FREE_PACKAGE_1", 0f, 10000 }, new object[] { free.Id, free.SalePrice, free.Credits });
    }

    [Fact]
    public void TheStoreOpensFailsUnpaidPurchasesAndAfterOutOfCreditsSendsOnlyNonPurchasersToTheVideos() {
        OpenScene();
        StoreController.GetInstance().ShowBuyWindow();
        Assert.True(view.StoreCameraActive());
        ItemDisplay[] items = (ItemDisplay[])Get(view, "itemDisplays");
        Assert.Equal(new[] { "60,000", "350,000", "130,000" }, items.Select(i => Text(i, "amountLabel")));
        Assert.Equal("$19.99", Text(items[2], "priceLabel"));

        UICamera.Notify(items[2].gameObject, "OnClick", null);
        Assert.True(Go(view, "notificationWindow").activeSelf);
        Assert.Equal("purchase_failed", Text(view, "notificationLabel"));
        Go(view, "notificationWindow").SetActive(false);

        UICamera.Notify(Go(view, "closeButton"), "OnClick", null);
        Assert.False(view.StoreCameraActive());
        StoreController.Instance.ShowOutOfCreditsMessage();
        GameObject ooc = Go(view, "outOfCreditsWindow");
        Assert.True(ooc.activeSelf && view.StoreCameraActive());
        UICamera.Notify(Go(view, "outOfCreditsButton"), "OnClick", null);
        Assert.False(ooc.activeSelf);
        Assert.True(view.StoreCameraActive());
        UICamera.Notify(Go(view, "closeButton"), "OnClick", null);
        Assert.True(ConnectionlessPopupManager.GetWindow<WatchVideosPopupStandalone>().gameObject.activeSelf);
        Assert.Equal(EarnMoreWindow.Context.OutOfCredits, EarnMoreWindow.CurrentContext);

        OpenScene(4.99f);
        StoreController.Instance.ShowOutOfCreditsMessage();
        UICamera.Notify(Go(view, "closeButton"), "OnClick", null);
        Host.RunFrame(0.1f);
        Assert.False(Go(view, "outOfCreditsWindow").activeSelf);
        Assert.False(ConnectionlessPopupManager.GetWindow<WatchVideosPopupStandalone>().gameObject.activeSelf);
    }

    [Fact]
    public void APaidPurchaseWithClubAndVipPointsRunsTheConsolidatedReceipt() {
        OpenScene();
        ClubManager.clubUserContribution = 1000m;
        NotificationCenter.DefaultCenter.AddObserver(this, "OnPurchaseCompleted");
        PurchaseModel paid = new PurchaseModel(PackagesManager.GetPackageById("credits_999")) { VipApplied = true, ClubsApplied = true, VipContribution = 100m, ClubsContribution = 50m };
        StoreController.HandlePurchased(paid);
        Assert.Equal(1, purchasesCompleted);
        StoreReceiptConsolidated receipt = (StoreReceiptConsolidated)Get(view, "consolidatedReceipt");
        Assert.True(receipt.gameObject.activeSelf);
        Assert.Equal("60,000", Text(Get(receipt, "storeReceiptDisplay"), "amountLabel"));

        App.Player.VipPonts += 100;
        Frames(8f);
        Assert.Equal("1,050", Text(receipt, "totalClubPoints"));
        Assert.Equal("500", Text(receipt, "vipPointsTotal"));
        Assert.Equal("2", ((VIPBarDisplay)Get(receipt, "vipBarDisplay")).vipLevelLabel.text);
        Assert.False(Go(receipt, "clubPointsGainedDisplay").activeSelf || Go(receipt, "vipPointsGainedDisplay").activeSelf);
        Assert.True(Go(receipt, "newVipLevelLabel").activeSelf);

        UICamera.Notify(Go(receipt, "collectButton"), "OnClick", null);
        Assert.Same(Go(view.statViewReplicator, "StatViewDuplicateParent").transform, ((ParticleAttraction)Get(receipt, "particleAttraction")).endPoint);
        Frames(2.5f);
        Assert.False(receipt.gameObject.activeSelf);
    }

    [Fact]
    public void TheReceiptIsChosenByTheBonusesAndAmountsWithItsNotes() {
        OpenScene();
        Economy.idolPurchaseBonus = 0.1f;
        PurchaseModel twoItems = new PurchaseModel(new JsonDictionary("{\"id\":\"bundle\",\"credits\":5000,\"special_ticket_01\":3,\"commands\":[\"show_remove_ads_message\"]}")) { ClubsApplied = true, ClubsContribution = 40m };
        StoreController.HandlePurchased(twoItems);
        Economy.idolPurchaseBonus = 0f;
        StoreReceiptDisplay receipt = (StoreReceiptDisplay)Get(view, "receiptDisplay");
        Assert.True(receipt.gameObject.activeSelf);
        Assert.Equal("5,000", Text(receipt, "amountLabel"));
        Assert.Equal("store_credits", ((UISprite)Get(receipt, "icon")).spriteName);

        receipt.gameObject.SetActive(false);
        Host.RunFrame(0.1f);
        StoreClubReceiptDisplay club = (StoreClubReceiptDisplay)Get(view, "clubReceipt");
        Assert.True(club.gameObject.activeSelf);
        Frames(2.5f);
        Assert.Equal("40", Text(club, "clubPointsAmount"));
        UICamera.Notify(Go(club, "collectButton"), "OnClick", null);
        Host.RunFrame(0.1f);
        Assert.True(Go(view, "notificationWindow").activeSelf);
        Assert.Equal("remove_ads_thank_you", Text(view, "notificationLabel"));
        Go(view, "notificationWindow").SetActive(false);
        Host.RunFrame(0.1f);
        Assert.True(Go(view, "idolBonusReceipt").activeSelf);
        Assert.False(((StoreReceiptConsolidated)Get(view, "consolidatedReceipt")).gameObject.activeSelf);
    }

    [Fact]
    public void RedeemingTheFreePackageCreditsMarksSavesAndShowsTheScratchCard() {
        OpenScene();
        App.StoreConfig.scratchCardEnabled = true;
        StoreController.Instance.RedeemFreePackage(StoreController.Instance.GetFreeNewUserPackage());
        App.StoreConfig.scratchCardEnabled = false;
        Assert.Equal(10000m, App.Player.credits);
        Assert.Equal(1, PlayerPrefs.GetInt("player_got_free_item"));
        Assert.Equal("10000", PlayerPrefs.GetString("player_credits"));
        StoreReceiptDisplay receipt = (StoreReceiptDisplay)Get(view, "receiptDisplay");
        Assert.Equal("10,000", Text(receipt, "amountLabel"));

        receipt.gameObject.SetActive(false);
        Host.RunFrame(0.1f);
        Assert.True(Go(view, "scratchCardWindow").activeSelf);
        Assert.StartsWith("1 x scratch_card_", Text(view, "scratchCardLabel"));
    }
}
