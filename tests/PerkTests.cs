using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PerkTests : IDisposable {

    public void Dispose() {
        DateTimeCheat.Days = 0;
        App.Config.gameName = "TAR";
    }

    // A new session at the level: BonusPerk loads its statics again from PlayerPrefs on first use.
    static void RestartAt(int level) {
        App.Player.level = level;
        typeof(BonusPerk).GetField("_inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    // A scene object set up while inactive, then activated, as a loaded scene is.
    internal static T Build<T>(GameObject parent, Action<T> setup) where T : Component {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        if (parent != null) go.transform.parent = parent.transform;
        T component = go.AddComponent<T>();
        setup(component);
        go.SetActive(true);
        return component;
    }

    internal static T Child<T>(GameObject parent) where T : Component {
        return Build<T>(parent, c => { });
    }

    // Prefabs are kept inactive; ConnectionlessPopupManager shows a clone.
    internal static GameObject Prefab<T>(Action<GameObject, T> setup) where T : Component {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        setup(go, go.AddComponent<T>());
        Resources.Register(typeof(T).Name, go);
        return go;
    }

    static BonusPerkDisplay Display(GameObject parent) {
        return Build<BonusPerkDisplay>(parent, d => {
            d.titleSingleLabel = Child<UILabel>(d.gameObject);
            d.timeLabel = Child<UILabel>(d.gameObject);
            d.iconSprite = Child<UISprite>(d.gameObject);
            d.checkBox = Child<UICheckbox>(d.gameObject);
        });
    }

    static void AwardWindowAndPerksWindowPrefabs() {
        Prefab<BonusPerkAwardWindow>((go, w) => { w.perkA = Display(go); w.perkB = Display(go); });
        Prefab<LimitedTimePerksWindow>((go, w) => {
            w.iconSprite = Child<UISprite>(go);
            w.titleLabel = Child<UILabel>(go);
            w.timeLeftLabel = Child<UILabel>(go);
        });
    }

    internal static VIPComplimentaryPerkWindow ComplimentaryWindowPrefab() {
        VIPComplimentaryPerkWindow window = null;
        Prefab<VIPComplimentaryPerkWindow>((go, w) => {
            window = w;
            w.checkmarkLeft = Child<UISprite>(go);
            w.checkmarkRight = Child<UISprite>(go);
            w.leftButton = Child<UIButton>(go);
            w.rightButton = Child<UIButton>(go);
            w.activatePerkButton = Child<UIButton>(go);
            w.buttonGlowLeft = Child<UISprite>(go);
            w.buttonGlowRight = Child<UISprite>(go);
            w.leftPerkSprite = Child<UISprite>(go);
            w.rightPerkSprite = Child<UISprite>(go);
            w.leftPerkDescription = Child<UILabel>(go);
            w.rigthPerkDescription = Child<UILabel>(go);
            w.showHideTween = go.AddComponent<UIButtonTween>();
            TweenScale hide = go.AddComponent<TweenScale>();
            hide.to = Vector3.zero;
            hide.duration = 0.5f;
            hide.enabled = false;
        });
        return window;
    }

    static SaleType TypeShown(UISprite icon) {
        return icon.spriteName.EndsWith("tournament") ? SaleType.TimedSale2_Tournament : SaleType.TimedSale3_DoubleUp;
    }

    [Fact]
    public void TheNextPerkLevelFollowsThePlayerAndAConfirmedPerkIsNotOfferedAgain() {
        Host.Reset();
        RestartAt(11);
        AwardWindowAndPerksWindowPrefabs();
        UILabel next = Build<BonusPerkNextLevel>(null, n => n.label = Child<UILabel>(n.gameObject)).label;
        BonusPerkInfoWindow info = Build<BonusPerkInfoWindow>(null, w => {
            w.lbLevel = Child<UILabel>(w.gameObject);
            w.lbDescription = Child<UILabel>(w.gameObject);
        });

        Assert.Equal("12", next.text);
        Assert.Equal("12", info.lbLevel.text);
        Assert.Equal("Reach level 12 to unlock\nyour next Bonus Perk.", info.lbDescription.text);
        Assert.False(BonusPerk.HasBonusPerk());
        BonusPerk.CheckBonusPerkReward();
        Assert.Null(UnityEngine.Object.FindObjectOfType<BonusPerkAwardWindow>());

        App.Player.level = 12;
        Assert.True(BonusPerk.HasBonusPerk());
        App.Config.gameName = "SPIN_WHEEL";
        BonusPerk.CheckBonusPerkReward();
        Assert.Null(UnityEngine.Object.FindObjectOfType<BonusPerkAwardWindow>());
        App.Config.gameName = "TAR";
        BonusPerk.CheckBonusPerkReward();
        BonusPerkAwardWindow award = UnityEngine.Object.FindObjectOfType<BonusPerkAwardWindow>();

        award.gameObject.SendMessage("OnClickActivateFreePerk");
        Assert.Equal("28", next.text);
        Assert.Equal(0, PlayerPrefs.GetInt("player_bonusPerkReceived", -1));
        LimitedTimePerksWindow perks = UnityEngine.Object.FindObjectOfType<LimitedTimePerksWindow>();
        Assert.Equal(award.perkA.iconSprite.spriteName, perks.iconSprite.spriteName);
        Assert.Equal(award.perkA.timeLabel.text, perks.timeLeftLabel.text);

        RestartAt(12);
        Assert.False(BonusPerk.HasBonusPerk());
        Assert.Equal(28, BonusPerk.GetNextBonusPerkLevel());
        RestartAt(13);
        Assert.Equal(28, BonusPerk.GetNextBonusPerkLevel());
    }

    [Fact]
    public void TheAwardOffersTwoPerksAndGrantsTheChosenOne() {
        Host.Reset();
        RestartAt(28);
        AwardWindowAndPerksWindowPrefabs();
        ConnectionlessPopupManager.EnableWindow<BonusPerkAwardWindow>(128);
        BonusPerkAwardWindow award = UnityEngine.Object.FindObjectOfType<BonusPerkAwardWindow>();

        SaleType a = TypeShown(award.perkA.iconSprite), b = TypeShown(award.perkB.iconSprite);
        Assert.NotEqual(a, b);
        Assert.Equal("lto_title_" + b.ToString().ToLower(), award.perkB.titleSingleLabel.text);
        Assert.Equal(b == SaleType.TimedSale2_Tournament ? "02:00:00" : "01:00:00", award.perkB.timeLabel.text);
        Assert.True(award.perkA.checkBox.isChecked);
        Assert.False(award.perkB.checkBox.isChecked);

        award.gameObject.SendMessage("OnSelectB", true, SendMessageOptions.RequireReceiver);
        Assert.False(award.perkA.checkBox.isChecked);
        Assert.True(award.perkB.checkBox.isChecked);
        award.gameObject.SendMessage("OnClickActivateFreePerk");

        TimedSale sale = Assert.Single(DefaultHandler<TimedSalesHandler>.Instance.GetAllTimedSales());
        Assert.Equal(b, sale.saleType);
        Assert.False(sale.isVipPerk);
        double minutes = (sale.endTime - DateTimeCheat.UtcNow).TotalMinutes;
        Assert.InRange(minutes, TimedSalesHandler.ChooseDurationForSaleType(b) - 1, TimedSalesHandler.ChooseDurationForSaleType(b));
        Assert.False(award.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("player_bonusPerkReceived", -1));
    }

    [Fact]
    public void TheVipWindowGivesTheSelectedPerkFreeForAnHour() {
        Host.Reset();
        RestartAt(51);
        ComplimentaryWindowPrefab();
        ConnectionlessPopupManager.EnableWindow<VIPComplimentaryPerkWindow>(128, true);
        VIPComplimentaryPerkWindow window = VIPComplimentaryPerkWindow.Instance;

        Assert.True(window.checkmarkLeft.enabled);
        Assert.False(window.checkmarkRight.enabled);
        SaleType left = TypeShown(window.leftPerkSprite), right = TypeShown(window.rightPerkSprite);
        Assert.NotEqual(left, right);
        Assert.Equal("lto_title_" + right.ToString().ToLower(), window.rigthPerkDescription.text);

        window.HackRefreshPerks();
        Assert.Equal(right, TypeShown(window.rightPerkSprite));

        UICamera.Notify(window.rightButton.gameObject, "OnClick", null);
        Assert.False(window.checkmarkLeft.enabled);
        Assert.True(window.buttonGlowRight.enabled);
        UICamera.Notify(window.activatePerkButton.gameObject, "OnClick", null);

        TimedSale sale = Assert.Single(TimedSalesHandler.Instance.GetAllTimedSales());
        Assert.Equal(right, sale.saleType);
        Assert.True(sale.isVipPerk);
        Assert.InRange((sale.endTime - DateTimeCheat.UtcNow).TotalMinutes, 59, 60);
        Assert.Equal(2, PlayerPrefs.GetInt("player_bonusPerkReceived", -1));
        for (int i = 0; i < 6; i++) {
            Host.RunFrame(0.1f);
        }
        Assert.Equal(Vector3.zero, window.transform.localScale);
    }

    [Fact]
    public void PerkLevelsExtendPastTheListAndSkipSecretBonusLevels() {
        Host.Reset();
        // 50 brings a secret bonus, so its perk moves to 51.
        RestartAt(40);
        Assert.Equal(51, BonusPerk.GetNextBonusPerkLevel());
        // The list ends at 2050 (2051, shifted); past it the perks come every 67 levels: 2118, 2185...
        RestartAt(2100);
        Assert.Equal(2118, BonusPerk.GetNextBonusPerkLevel());
        // ... 3458, then 3525, a secret bonus level, shifted to 3526.
        RestartAt(3500);
        Assert.Equal(3526, BonusPerk.GetNextBonusPerkLevel());
        App.Player.level = 3526;
        Assert.True(BonusPerk.HasBonusPerk());
    }

    [Fact]
    public void AGrantedPerkIsActiveUntilItsEndTime() {
        Host.Reset();
        TimedSalesHandler handler = DefaultHandler<TimedSalesHandler>.Instance;
        handler.GiveFreePerk(SaleType.TimedSale3_DoubleUp, 60, false);

        DateTimeCheat.Days = 59.0 / (24 * 60);
        Assert.True(handler.IsTimedSaleActive(SaleType.TimedSale3_DoubleUp));
        Assert.False(handler.IsTimedSaleActive(SaleType.TimedSale2_Tournament));
        DateTimeCheat.Days = 61.0 / (24 * 60);
        Assert.False(handler.IsTimedSaleActive(SaleType.TimedSale3_DoubleUp));
        Assert.Empty(handler.GetAllTimedSales());
    }
}
