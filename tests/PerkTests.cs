/*
 * Checks bonus perks: at which player levels they come, the award window that offers two timed
 * sales and grants the chosen one, and the VIP window that grants one free for an hour. RestartAt
 * changes the level and clears BonusPerk's static _inited flag, so its next use reloads from
 * PlayerPrefs as a new session would. Build, Wire and Prefab create scene objects inactive while
 * their widget fields get child components. Prefab also registers an inactive object by type name
 * as a resource for the popup manager to clone.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PerkTests : IDisposable {

    /// <summary>
    /// xUnit creates one instance per test and disposes it afterwards, so the clock shift and the
    /// game name are reset even when a test fails.
    /// </summary>
    public void Dispose() {
        DateTimeCheat.Days = 0;
        App.Config.gameName = "TAR";
    }

    // A new session at the level: BonusPerk loads its statics again from PlayerPrefs on first use.
    static void RestartAt(int level) {
        App.Player.level = level;
        // The flag is private and static, so it is cleared by reflection with a null target.
        typeof(BonusPerk).GetField("_inited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    // A scene object built inactive, its widget fields wired, then activated, as a loaded scene is.
    internal static T Build<T>(GameObject parent, Action<T> setup = null, bool activate = true) where T : Component {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        // With a null parent the object stays at the root. Wiring and setup run while it is
        // inactive, and activate decides whether it then wakes.
        go.transform.parent = parent?.transform;
        T component = go.AddComponent<T>();
        Wire(component);
        setup?.Invoke(component);
        go.SetActive(activate);
        return component;
    }

    // Each widget, checkbox, button or perk display field the scene sets gets a child holding one.
    internal static void Wire(Component c) {
        // DeclaredOnly limits wiring to fields declared on the component's own class and skips
        // inherited ones.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
            Type t = f.FieldType;
            // Only public or SerializeField fields of widget, checkbox, button or perk-display
            // type are filled. Each gets a child made by Build, which wires that child in turn, so
            // a perk display's own widgets are filled too.
            if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (typeof(UIWidget).IsAssignableFrom(t) || t == typeof(UICheckbox) || t == typeof(UIButton) || t == typeof(BonusPerkDisplay))) {
                // Build is generic, so it is called through reflection, closed over the field's
                // type.
                MethodInfo build = typeof(PerkTests).GetMethod("Build", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(t);
                f.SetValue(c, build.Invoke(null, new object[] { c.gameObject, null, true }));
            }
        }
    }

    // Prefabs are kept inactive; ConnectionlessPopupManager shows a clone.
    internal static T Prefab<T>(Action<T> setup = null) where T : Component {
        T prefab = Build<T>(null, setup, false);
        Resources.Register(typeof(T).Name, prefab.gameObject);
        return prefab;
    }

    internal static void ComplimentaryWindowPrefab() {
        // The VIP prefab also gets a show/hide tween and a scale tween to zero, which the VIP test
        // checks once the window closes.
        Prefab<VIPComplimentaryPerkWindow>(w => {
            w.showHideTween = w.gameObject.AddComponent<UIButtonTween>();
            w.gameObject.AddComponent<TweenScale>().to = Vector3.zero;
        });
    }

    internal static T Shown<T>() where T : Component {
        // FindObjectOfType skips inactive objects, so the inactive prefabs are never found, only
        // the clones that are shown.
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    static SaleType TypeShown(UISprite icon) {
        // An icon whose sprite name ends in "tournament" is taken as the tournament sale, and any
        // other as the double-up sale.
        return icon.spriteName.EndsWith("tournament") ? SaleType.TimedSale2_Tournament : SaleType.TimedSale3_DoubleUp;
    }

    [Fact]
    public void TheNextPerkLevelFollowsThePlayerAndAConfirmedPerkIsNotOfferedAgain() {
        Host.Reset();
        RestartAt(11);
        Prefab<BonusPerkAwardWindow>();
        Prefab<LimitedTimePerksWindow>();
        UILabel next = Build<BonusPerkNextLevel>(null).label;
        BonusPerkInfoWindow info = Build<BonusPerkInfoWindow>(null);

        // At level 11 the next perk comes at 12.
        Assert.Equal("12", next.text);
        Assert.Equal("12", info.lbLevel.text);
        Assert.Equal("Reach level 12 to unlock\nyour next Bonus Perk.", info.lbDescription.text);
        Assert.False(BonusPerk.HasBonusPerk());
        BonusPerk.CheckBonusPerkReward();
        Assert.Null(Shown<BonusPerkAwardWindow>());

        // At 12 a perk is due. Under SPIN_WHEEL the check still shows nothing, and under TAR it
        // opens the award window.
        App.Player.level = 12;
        Assert.True(BonusPerk.HasBonusPerk());
        App.Config.gameName = "SPIN_WHEEL";
        BonusPerk.CheckBonusPerkReward();
        Assert.Null(Shown<BonusPerkAwardWindow>());
        App.Config.gameName = "TAR";
        BonusPerk.CheckBonusPerkReward();
        BonusPerkAwardWindow award = Shown<BonusPerkAwardWindow>();

        // Activating the free perk moves the next perk level to 28 and stores 0 under
        // player_bonusPerkReceived.
        award.gameObject.SendMessage("OnClickActivateFreePerk");
        Assert.Equal("28", next.text);
        Assert.Equal(0, PlayerPrefs.GetInt("player_bonusPerkReceived", -1));
        LimitedTimePerksWindow perks = Shown<LimitedTimePerksWindow>();
        // The limited-time window shows the icon and time of perk A, the perk selected by default.
        Assert.Equal(award.perkA.iconSprite.spriteName, perks.iconSprite.spriteName);
        Assert.Equal(award.perkA.timeLabel.text, perks.timeLeftLabel.text);

        // After a restart at 12 or 13 the confirmed perk is not offered again, and the next level
        // stays 28.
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
        Prefab<BonusPerkAwardWindow>();
        Prefab<LimitedTimePerksWindow>();
        ConnectionlessPopupManager.EnableWindow<BonusPerkAwardWindow>(128);
        BonusPerkAwardWindow award = Shown<BonusPerkAwardWindow>();

        // The two offers differ. Perk B's label reads two hours for the tournament sale and one
        // hour for the double-up sale.
        SaleType a = TypeShown(award.perkA.iconSprite), b = TypeShown(award.perkB.iconSprite);
        Assert.NotEqual(a, b);
        Assert.Equal(b == SaleType.TimedSale2_Tournament ? "02:00:00" : "01:00:00", award.perkB.timeLabel.text);
        Assert.True(award.perkA.checkBox.isChecked && !award.perkB.checkBox.isChecked);

        award.gameObject.SendMessage("OnSelectB", true, SendMessageOptions.RequireReceiver);
        Assert.True(!award.perkA.checkBox.isChecked && award.perkB.checkBox.isChecked);
        award.gameObject.SendMessage("OnClickActivateFreePerk");

        TimedSalesHandler handler = DefaultHandler<TimedSalesHandler>.Instance;
        // Exactly one sale of B's type, ending its full duration from now to within a minute. The
        // window has closed and the received count is now 1.
        TimedSale sale = Assert.Single(handler.GetAllTimedSales());
        Assert.Equal(b, sale.saleType);
        int duration = TimedSalesHandler.ChooseDurationForSaleType(b);
        Assert.InRange((sale.endTime - DateTimeCheat.UtcNow).TotalMinutes, duration - 1, duration);
        Assert.False(award.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("player_bonusPerkReceived", -1));

        // The perk is active until its end time and not after.
        DateTimeCheat.Days = (duration - 1) / 1440.0;
        Assert.True(handler.IsTimedSaleActive(b));
        Assert.False(handler.IsTimedSaleActive(a));
        DateTimeCheat.Days = (duration + 1) / 1440.0;
        Assert.False(handler.IsTimedSaleActive(b));
    }

    [Fact]
    public void TheVipWindowGivesTheSelectedPerkFreeForAnHour() {
        Host.Reset();
        RestartAt(51);
        ComplimentaryWindowPrefab();
        ConnectionlessPopupManager.EnableWindow<VIPComplimentaryPerkWindow>(128, true);
        VIPComplimentaryPerkWindow window = VIPComplimentaryPerkWindow.Instance;

        // Left starts checked, and the right description holds the title key built from the sale
        // type name in lower case.
        Assert.True(window.checkmarkLeft.enabled && !window.checkmarkRight.enabled);
        SaleType left = TypeShown(window.leftPerkSprite), right = TypeShown(window.rightPerkSprite);
        Assert.NotEqual(left, right);
        Assert.Equal("lto_title_" + right.ToString().ToLower(), window.rigthPerkDescription.text);

        // A refresh keeps the right perk's type.
        window.HackRefreshPerks();
        Assert.Equal(right, TypeShown(window.rightPerkSprite));

        UICamera.Notify(window.rightButton.gameObject, "OnClick", null);
        Assert.False(window.checkmarkLeft.enabled);
        UICamera.Notify(window.activatePerkButton.gameObject, "OnClick", null);

        // One VIP sale of the right perk's type ending 59 to 60 minutes from now, with the
        // received count at 2.
        TimedSale sale = Assert.Single(TimedSalesHandler.Instance.GetAllTimedSales());
        Assert.Equal(right, sale.saleType);
        Assert.True(sale.isVipPerk);
        Assert.InRange((sale.endTime - DateTimeCheat.UtcNow).TotalMinutes, 59, 60);
        Assert.Equal(2, PlayerPrefs.GetInt("player_bonusPerkReceived", -1));
        // Two 0.6 s frames run the closing tween down to zero scale.
        Host.RunFrame(0.6f);
        Host.RunFrame(0.6f);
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
        // At level 3526 itself the shifted perk is due.
        App.Player.level = 3526;
        Assert.True(BonusPerk.HasBonusPerk());
    }
}
