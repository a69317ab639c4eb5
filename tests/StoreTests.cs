/*
 * Tests for the store's catalogue queries, purchase flow and receipts. OpenScene resets the host
 * and player totals, and then builds the store root through StoreRoot. StoreRoot fills the view's
 * serialized fields and hides its windows before activation, and OpenScene adds a closed-context
 * handler and registers the watch-videos popup. Static StoreController methods answer price and
 * amount queries and handle purchases, and the ScenePart helpers read the resulting windows and
 * labels by field name. Each test sees only the windows its own steps open.
 */
using System.Collections.Generic;
using System.Linq;
using pririto.storage;
using UnityEngine;
using Xunit;
using static ScenePart;
using static StoreController;

public class StoreTests {

    StoreViewUI view;
    /// <summary>
    /// This counts purchase-completed notifications sent to this instance, which xUnit creates
    /// afresh for each test.
    /// </summary>
    int purchasesCompleted;

    void OnPurchaseCompleted() {
        purchasesCompleted++;
    }

    // The store root as the scene holds it, built inactive so that its fields are set before Awake.
    void OpenScene(float totalPurchase = 0f) {
        Host.Reset();
        App.Player.TotalPurchase = totalPurchase;
        App.Player.LastPurchasePrice = 0f;
        // 400 VIP points is the base that the receipt test adds 100 to, which is why that test
        // expects 500.
        App.Player.VipPoints = 400;
        App.Player.credits = 0m;
        view = StoreRoot();
        new GameObject("Context").AddComponent<StoreClosedContextHandler>();
        GameObject videos = new GameObject("WatchVideos");
        videos.SetActive(false);
        videos.AddComponent<WatchVideosPopupStandalone>();
        Resources.Register("WatchVideosPopupStandalone", videos);
        // One frame lets the new components run their start-up code before the test acts.
        Host.RunFrame(0.1f);
    }

    internal static StoreViewUI StoreRoot() {
        GameObject root = new GameObject("StoreRoot");
        root.SetActive(false);
        root.AddComponent<StoreRootOnDemand>();
        root.AddComponent<StoreController>();
        StoreViewUI view = root.AddComponent<StoreViewUI>();
        // Only the view's own fields are filled. The other components on the root keep their
        // defaults.
        Fill(view);
        // These windows start hidden, so any window found active later was opened by the flow
        // under test.
        foreach (string window in "storeCamera outOfCreditsWindow notificationWindow vipWindow receiptDisplay clubReceipt consolidatedReceipt idolBonusReceipt scratchCardWindow".Split(' ')) {
            Go(view, window).SetActive(false);
        }
        // The out-of-credits window holds the store's place while the store is open.
        Go(view, "outOfCreditsWindow").AddComponent<StoreQueuePlaceHolder>();
        // Activating the root wakes its components with every field already set.
        root.SetActive(true);
        return view;
    }

    static string Ids(List<PurchaseModel> packages) {
        // For example, credits_999 becomes 999, and ids without that prefix are kept whole.
        return string.Join(" ", packages.Select(p => p.Id.Replace("credits_", "")));
    }

    [Fact]
    public void PackagesComeFromTheCatalogueByPriceAndAmount() {
        Host.Reset();
        App.Player.LastPurchasePrice = 0f;
        Assert.Equal(new[] { 1.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f }, GetAvailablePricePoints(Consumable.credits));
        // The display window centres on the last purchase price, at least 19.99, with that package last.
        Assert.Equal("999 4999 1999", Ids(GetDisplayPurchases(Consumable.credits, 3)));
        App.Player.LastPurchasePrice = 49.99f;
        // A last price of 49.99 gives its neighbours 19.99 and 99.99, with 49.99 placed last.
        Assert.Equal("1999 9999 4999", Ids(GetDisplayPurchases(Consumable.credits, 3)));
        // At both ends of the catalogue the window slides inwards.
        Assert.Equal("499 999 199", Ids(GetNearestPackagesToPrice(Consumable.credits, 0.5f, 3)));
        Assert.Equal("1999 4999 9999", Ids(GetNearestPackagesToPrice(Consumable.credits, 500f, 3)));
        // At 15 the nearest price is 19.99, which is 4.99 away against 5.01 for 9.99, so 19.99 is
        // placed last.
        Assert.Equal("499 999 4999 1999", Ids(GetNearestPackagesToPrice(Consumable.credits, 15f, 4)));

        // 50,000 credits is closest to credits_999's 60,000, and five million maps to the largest
        // package.
        Assert.Equal("credits_999", GetNearestPackageToAmount(50000).Id);
        Assert.Equal("credits_9999", GetNearestPackageToAmount(5000000).Id);
        Assert.Equal("sale_999", GetTargetPackageToPrice(Consumable.sale, 4.99f).Id);
        Assert.Equal("sale_1999", GetTargetPackageToPrice(Consumable.sale, 50f).Id);

        App.Player.MaxItemPurchased = " ";
        // A blank MaxItemPurchased finds no last purchase.
        Assert.Null(FindLastPurchase());
        App.Player.MaxItemPurchased = "credits_4999";
        Assert.Equal(350000, FindLastPurchase().Credits);

        PurchaseModel free = new GameObject("Store").AddComponent<StoreController>().GetFreeNewUserPackage();
        Assert.Equal(new object[] { "FREE_PACKAGE_1", 0f, 10000 }, new object[] { free.Id, free.SalePrice, free.Credits });
    }

    [Fact]
    public void StoreFlowFailsUnpaidPurchasesAndSendsNonPurchasersOutOfCreditsToTheVideos() {
        OpenScene();
        GetInstance().ShowBuyWindow();
        Assert.True(view.StoreCameraActive());
        ItemDisplay[] items = (ItemDisplay[])Get(view, "itemDisplays");
        // The three displays show credits_999, credits_4999 and credits_1999, the same window that
        // GetDisplayPurchases returns with no last purchase.
        Assert.Equal(new[] { "60,000", "350,000", "130,000" }, items.Select(i => Text(i, "amountLabel")));

        // Nothing pays for the purchase, so clicking a package shows the failure notification.
        UICamera.Notify(items[2].gameObject, "OnClick", null);
        Assert.True(On(view, "notificationWindow"));
        Assert.Equal("purchase_failed", Text(view, "notificationLabel"));
        Go(view, "notificationWindow").SetActive(false);

        Click(view, "closeButton");
        Assert.False(view.StoreCameraActive());
        GetInstance().ShowOutOfCreditsMessage();
        Assert.True(On(view, "outOfCreditsWindow") && view.StoreCameraActive());
        Click(view, "outOfCreditsButton");
        // The out-of-credits button hides only its window and leaves the store open.
        Assert.True(!On(view, "outOfCreditsWindow") && view.StoreCameraActive());
        Click(view, "closeButton");
        // Closing the store as a non-purchaser opens the watch-videos popup in its out-of-credits
        // context.
        Assert.True(ConnectionlessPopupManager.GetWindow<WatchVideosPopupStandalone>().gameObject.activeSelf);
        Assert.Equal(EarnMoreWindow.Context.OutOfCredits, EarnMoreWindow.CurrentContext);
        GetInstance().ShowVipWindow();
        Assert.True(On(view, "vipWindow"));

        // With a purchase total of 4.99, the same close leaves the videos popup shut.
        OpenScene(4.99f);
        GetInstance().ShowOutOfCreditsMessage();
        Click(view, "closeButton");
        Host.RunFrame(0.1f);
        Assert.False(On(view, "outOfCreditsWindow"));
        Assert.False(ConnectionlessPopupManager.GetWindow<WatchVideosPopupStandalone>().gameObject.activeSelf);
    }

    [Fact]
    public void APaidPurchaseWithClubAndVipPointsRunsTheConsolidatedReceipt() {
        OpenScene();
        ClubManager.clubUserContribution = 1000m;
        NotificationCenter.DefaultCenter.AddObserver(this, "OnPurchaseCompleted");
        HandlePurchased(new PurchaseModel(PackagesManager.GetPackageById("credits_999")) { VipApplied = true, ClubsApplied = true, VipContribution = 100m, ClubsContribution = 50m });
        // Both the VIP and the club contribution apply, yet the purchase raises exactly one
        // completion notification.
        Assert.Equal(1, purchasesCompleted);
        StoreReceiptConsolidated receipt = (StoreReceiptConsolidated)Get(view, "consolidatedReceipt");
        Assert.True(receipt.gameObject.activeSelf);
        Assert.Equal("60,000", Text(Get(receipt, "storeReceiptDisplay"), "amountLabel"));

        App.Player.VipPoints += 100;
        Frames(8f);
        // The club total is the 1000 already contributed plus this purchase's 50, and the VIP
        // total is 400 + 100.
        Assert.Equal("1,050", Text(receipt, "totalClubPoints"));
        Assert.Equal("500", Text(receipt, "vipPointsTotal"));
        Assert.False(On(receipt, "clubPointsGainedDisplay") || On(receipt, "vipPointsGainedDisplay"));
        Assert.True(On(receipt, "newVipLevelLabel"));

        Click(receipt, "collectButton");
        // On collect, the particles are aimed at the stat replicator's duplicate parent.
        Assert.Same(Go(view.statViewReplicator, "StatViewDuplicateParent").transform, ((ParticleAttraction)Get(receipt, "particleAttraction")).endPoint);
        Frames(10.5f);
        Assert.False(receipt.gameObject.activeSelf);

        // Without a purchased particle system the collect still closes the receipt.
        DoubleUpTests.Set(receipt, "purchasedParticleSystem", (ParticleSystem)null);
        HandlePurchased(new PurchaseModel(PackagesManager.GetPackageById("credits_999")) { VipApplied = true, ClubsApplied = true, VipContribution = 100m, ClubsContribution = 50m });
        Frames(8f);
        Click(receipt, "collectButton");
        Frames(0.5f);
        Assert.False(receipt.gameObject.activeSelf);
    }

    [Fact]
    public void TheReceiptIsChosenByBonusesAndAmountsThenItsNotesFollow() {
        OpenScene();
        // The idol bonus is static, so it is reset straight after the purchase that reads it.
        Economy.idolPurchaseBonus = 0.1f;
        HandlePurchased(new PurchaseModel(PackagesManager.GetPackageById(App.Config.Key("noAdsUpgrade"))));
        Economy.idolPurchaseBonus = 0f;
        object receipt = Get(view, "receiptDisplay");
        // Receipts follow one another: the plain receipt, then the remove-ads note, then the idol
        // bonus receipt. Each appears only after the previous one is hidden and a frame has run.
        Assert.True(On(view, "receiptDisplay"));
        Assert.Equal("0", Text(receipt, "amountLabel"));
        Assert.Equal("store_credits", ((UISprite)Get(receipt, "icon")).spriteName);
        Go(view, "receiptDisplay").SetActive(false);
        Host.RunFrame(0.1f);
        Assert.True(On(view, "notificationWindow"));
        Assert.Equal("remove_ads_thank_you", Text(view, "notificationLabel"));
        Go(view, "notificationWindow").SetActive(false);
        Host.RunFrame(0.1f);
        Assert.True(On(view, "idolBonusReceipt"));
        Go(view, "idolBonusReceipt").SetActive(false);

        // Club points with several amounts keep the plain receipt, then the club receipt follows.
        HandlePurchased(new PurchaseModel(new JsonDictionary("{\"id\":\"two\",\"credits\":5000,\"special_ticket_01\":3}")) { ClubsApplied = true, ClubsContribution = 40m });
        Assert.Equal("5,000", Text(receipt, "amountLabel"));
        Go(view, "receiptDisplay").SetActive(false);
        Host.RunFrame(0.1f);
        object club = Get(view, "clubReceipt");
        Assert.True(On(view, "clubReceipt"));
        Frames(2.5f);
        // About 2.5 seconds lets the club points count up to the full 40.
        Assert.Equal("40", Text(club, "clubPointsAmount"));
        Click(club, "collectButton");
        Host.RunFrame(0.1f);
        // Collecting the club receipt ends the chain, with no note and no consolidated receipt
        // after it.
        Assert.False(On(view, "notificationWindow") || On(view, "consolidatedReceipt"));
    }

    [Fact]
    public void TheFreePackageIsCreditedMarkedSavedAndShownWithAScratchCard() {
        OpenScene();
        App.StoreConfig.scratchCardEnabled = true;
        GetInstance().RedeemFreePackage(GetInstance().GetFreeNewUserPackage());
        App.StoreConfig.scratchCardEnabled = false;
        // The free package's 10,000 credits are added to the balance and saved, and the package is
        // marked as taken.
        Assert.Equal(10000m, App.Player.credits);
        Assert.Equal(1, PlayerPrefs.GetInt("player_got_free_item"));
        Assert.Equal("10000", PlayerPrefs.GetString("player_credits"));
        Assert.Equal("10,000", Text(Get(view, "receiptDisplay"), "amountLabel"));

        Go(view, "receiptDisplay").SetActive(false);
        Host.RunFrame(0.1f);
        // The scratch card window follows once the receipt is hidden.
        Assert.True(On(view, "scratchCardWindow"));
        Assert.StartsWith("1 x scratch_card_", Text(view, "scratchCardLabel"));
    }

    [Fact]
    public void TheStoreFrontShowsTheVipLevelAndThePurchaseBonuses() {
        Host.Reset();
        App.Player.TotalPurchase = 0f;
        App.Player.VipPoints = 0;
        GameObject go = new GameObject("StoreFront");
        go.SetActive(false);
        Fill(go.AddComponent<StoreFrontWindow>());
        go.SetActive(true);
        StoreFrontWindow front = go.GetComponent<StoreFrontWindow>();
        Assert.Equal("1", Text(front, "VipLevelLabel"));
        // A player with no purchases is VIP level 1 and is offered the first-purchase bonus.
        Assert.Equal("+100% ON FIRST PURCHASE", Text(front, "VipBonusLabel"));
        Assert.False(On(front, "PharaohsPurchaseBonusDisplay"));

        go.SetActive(false);
        App.Player.TotalPurchase = 4.99f;
        App.Player.VipPoints = 600;
        Economy.idolPurchaseBonus = 0.25f;
        // The window refreshes on each activation, so the new totals are read here while the idol
        // bonus is still 0.25.
        go.SetActive(true);
        Economy.idolPurchaseBonus = 0f;
        Assert.Equal("2", Text(front, "VipLevelLabel"));
        Assert.Equal("+5% ON ALL PURCHASES", Text(front, "VipBonusLabel"));
        Assert.True(On(front, "PharaohsPurchaseBonusDisplay"));
        Assert.Equal("IDOL: +25% ON ALL PURCHASES", Text(front, "PharaohsPurchaseBonusLabel"));
    }
}
