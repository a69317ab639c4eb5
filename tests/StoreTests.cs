using System.Linq;
using pririto.storage;
using UnityEngine;
using Xunit;
using static ScenePart;
using static StoreController;

public class StoreTests {

    StoreViewUI view;
    int purchasesCompleted;

    void OnPurchaseCompleted() {
        purchasesCompleted++;
    }

    static void Receipt(StoreReceiptDisplay receipt) {
        Add<UISprite>(receipt, "icon");
        Add<UILabel>(receipt, "amountLabel");
        Add<UILabel>(receipt, "titleLabel");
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
        Add<Transform>(view, "storeCamera", null, false);
        Add<UIButton>(view, "closeButton");
        foreach (ItemDisplay item in Many<ItemDisplay>(view, "itemDisplays", root)) {
            Add<UISprite>(item, "icon");
            Add<UILabel>(item, "amountLabel");
            Add<UILabel>(item, "priceLabel");
        }
        Add<StoreQueuePlaceHolder>(view, "outOfCreditsWindow", null, false);
        Add<UIButton>(view, "outOfCreditsButton", Go(view, "outOfCreditsWindow"));
        foreach (string window in new[] { "notificationWindow", "vipWindow", "idolBonusReceipt", "scratchCardWindow" }) Add<Transform>(view, window, null, false);
        Add<UILabel>(view, "notificationLabel");
        Add<UILabel>(view, "scratchCardLabel");
        Receipt(Add<StoreReceiptDisplay>(view, "receiptDisplay", null, false));
        StoreClubReceiptDisplay club = Add<StoreClubReceiptDisplay>(view, "clubReceipt", null, false);
        Add<TickUpLabel>(club, "clubPointsAmount");
        Add<UIButton>(club, "collectButton");
        Add<Transform>(Add<StatViewReplicator>(view, "statViewReplicator"), "StatViewDuplicateParent");

        StoreReceiptConsolidated receipt = Add<StoreReceiptConsolidated>(view, "consolidatedReceipt", null, false);
        Receipt(Add<StoreReceiptDisplay>(receipt, "storeReceiptDisplay"));
        Add<TickUpLabel>(receipt, "mainValueGainedTicker");
        ParticleSystem particles = Add<ParticleSystem>(receipt, "purchasedParticleSystem");
        particles.gameObject.AddComponent<Renderer>();
        particles.duration = particles.startLifetime = 1f;
        Add<ParticleAttraction>(receipt, "particleAttraction");
        Add<Transform>(receipt, "phonyTicketAnchor");
        Add<UIButton>(receipt, "collectButton");
        Add<TickUpLabel>(receipt, "clubPointsGained", Add<Transform>(receipt, "clubPointsGainedDisplay").gameObject);
        Add<ParticleSystem>(receipt, "clubPointsParticleSystem");
        Add<Transform>(receipt, "clubPointCollectGlow", null, false);
        Add<TickUpLabel>(receipt, "totalClubPoints");
        Add<TickUpLabel>(receipt, "vipPointsGained", Add<Transform>(receipt, "vipPointsGainedDisplay").gameObject);
        Add<TickUpLabel>(receipt, "vipPointsTotal");
        VIPBarDisplay bar = Add<VIPBarDisplay>(receipt, "vipBarDisplay");
        bar.vipLevelLabel = bar.gameObject.AddComponent<UILabel>();
        bar.vipPointsLabel = new GameObject("Points").AddComponent<UILabel>();
        Add<Transform>(receipt, "newVipLevelLabel");
        root.SetActive(true);

        new GameObject("Context").AddComponent<StoreClosedContextHandler>();
        GameObject videos = new GameObject("WatchVideos");
        videos.SetActive(false);
        videos.AddComponent<WatchVideosPopupStandalone>();
        Resources.Register("WatchVideosPopupStandalone", videos);
        Host.RunFrame(0.1f);
    }

    static string[] Ids(System.Collections.Generic.List<PurchaseModel> packages) {
        return packages.Select(p => p.Id).ToArray();
    }

    [Fact]
    public void PackagesComeFromTheCatalogueByPriceAndAmount() {
        Host.Reset();
        App.Player.LastPurchasePrice = 0f;
        Assert.Equal(new[] { 1.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f }, GetAvailablePricePoints(Consumable.credits));
        // The display window centres on the last purchase price, at least 19.99, with that package last.
        Assert.Equal(new[] { "credits_999", "credits_4999", "credits_1999" }, Ids(GetDisplayPurchases(Consumable.credits, 3)));
        App.Player.LastPurchasePrice = 49.99f;
        Assert.Equal(new[] { "credits_1999", "credits_9999", "credits_4999" }, Ids(GetDisplayPurchases(Consumable.credits, 3)));
        // At both ends of the catalogue the window slides inwards.
        Assert.Equal(new[] { "credits_499", "credits_999", "credits_199" }, Ids(GetNearestPackagesToPrice(Consumable.credits, 0.5f, 3)));
        Assert.Equal(new[] { "credits_1999", "credits_4999", "credits_9999" }, Ids(GetNearestPackagesToPrice(Consumable.credits, 500f, 3)));
        Assert.Equal(new[] { "credits_499", "credits_999", "credits_4999", "credits_1999" }, Ids(GetNearestPackagesToPrice(Consumable.credits, 15f, 4)));

        Assert.Equal("credits_999", GetNearestPackageToAmount(50000).Id);
        Assert.Equal("credits_9999", GetNearestPackageToAmount(5000000).Id);
        Assert.Equal("sale_999", GetTargetPackageToPrice(Consumable.sale, 4.99f).Id);
        Assert.Equal("sale_1999", GetTargetPackageToPrice(Consumable.sale, 50f).Id);

        App.Player.MaxItemPurchased = " ";
        Assert.Null(FindLastPurchase());
        App.Player.MaxItemPurchased = "credits_4999";
        Assert.Equal(350000, FindLastPurchase().Credits);

        PurchaseModel free = new GameObject("Store").AddComponent<StoreController>().GetFreeNewUserPackage();
        Assert.Equal(new object[] { "FREE_PACKAGE_1", 0f, 10000 }, new object[] { free.Id, free.SalePrice, free.Credits });
    }

    [Fact]
    public void TheStoreOpensFailsUnpaidPurchasesAndAfterOutOfCreditsSendsOnlyNonPurchasersToTheVideos() {
        OpenScene();
        GetInstance().ShowBuyWindow();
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
        GetInstance().ShowOutOfCreditsMessage();
        GameObject ooc = Go(view, "outOfCreditsWindow");
        Assert.True(ooc.activeSelf && view.StoreCameraActive());
        UICamera.Notify(Go(view, "outOfCreditsButton"), "OnClick", null);
        Assert.False(ooc.activeSelf);
        Assert.True(view.StoreCameraActive());
        UICamera.Notify(Go(view, "closeButton"), "OnClick", null);
        Assert.True(ConnectionlessPopupManager.GetWindow<WatchVideosPopupStandalone>().gameObject.activeSelf);
        Assert.Equal(EarnMoreWindow.Context.OutOfCredits, EarnMoreWindow.CurrentContext);
        GetInstance().ShowVipWindow();
        Assert.True(Go(view, "vipWindow").activeSelf);

        OpenScene(4.99f);
        GetInstance().ShowOutOfCreditsMessage();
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
        HandlePurchased(paid);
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
        HandlePurchased(twoItems);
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
        GetInstance().RedeemFreePackage(GetInstance().GetFreeNewUserPackage());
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

    [Fact]
    public void TheStoreFrontShowsTheVipLevelAndThePurchaseBonuses() {
        Host.Reset();
        App.Player.TotalPurchase = 0f;
        App.Player.VipPonts = 0;
        GameObject go = new GameObject("StoreFront");
        go.SetActive(false);
        StoreFrontWindow front = go.AddComponent<StoreFrontWindow>();
        foreach (string label in new[] { "VipLevelLabel", "VipBonusLabel", "PharaohsPurchaseBonusLabel" }) Add<UILabel>(front, label);
        Add<Transform>(front, "PharaohsPurchaseBonusDisplay");
        go.SetActive(true);
        Assert.Equal("1", Text(front, "VipLevelLabel"));
        Assert.Equal("+100% ON FIRST PURCHASE", Text(front, "VipBonusLabel"));
        Assert.False(Go(front, "PharaohsPurchaseBonusDisplay").activeSelf);

        go.SetActive(false);
        App.Player.TotalPurchase = 4.99f;
        App.Player.VipPonts = 600;
        Economy.idolPurchaseBonus = 0.25f;
        go.SetActive(true);
        Economy.idolPurchaseBonus = 0f;
        Assert.Equal("2", Text(front, "VipLevelLabel"));
        Assert.Equal("+5% ON ALL PURCHASES", Text(front, "VipBonusLabel"));
        Assert.True(Go(front, "PharaohsPurchaseBonusDisplay").activeSelf);
        Assert.Equal("IDOL: +25% ON ALL PURCHASES", Text(front, "PharaohsPurchaseBonusLabel"));
    }
}
