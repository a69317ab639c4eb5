/*
 * Exercises the VIP features: the scheduled VIP gift, the high-roller button and the early-access
 * window. Time is faked through DateTimeCheat: SetClock shifts its offset, and SetPlayer sets the
 * purchase and daily-credit history relative to the shifted time. VipRecognitionFriday stores the
 * next gift as JSON in PlayerPrefs, which ScheduledGift and ScheduledDate read back. Frames from
 * RunSeconds let it schedule, show or skip the VIPGiftPopup built by FridayScene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class VipTests : IDisposable {

    /// <summary>
    /// Friday is exactly four days after Monday; both are at 10:00 local time.
    /// </summary>
    static readonly DateTime Monday = new DateTime(2026, 12, 21, 10, 0, 0), Friday = Monday.AddDays(4);

    public void Dispose() {
        // The clock offset and purchase state are static player data, so they are cleared after
        // every test.
        DateTimeCheat.Days = 0;
        App.Player.TotalPurchase = 0f;
        App.Player.VipPoints = 0;
    }

    /// <summary>
    /// The notification center calls UpdatePlayerStats on this observer by name; the counter shows
    /// how many times it was posted.
    /// </summary>
    class StatsObserver {
        public int posts;
        void UpdatePlayerStats() { posts++; }
    }

    static void SetClock(DateTime local) {
        // The offset is taken from the real clock at the moment of the call, so DateTimeCheat time
        // then matches the requested local time.
        DateTimeCheat.Days = (local - DateTime.Now).TotalDays;
    }

    // -1 days since daily credits: never collected.
    static void SetPlayer(float totalPurchase, int daysSincePurchase = 0, int daysSinceDailyCredits = -1) {
        App.Player.TotalPurchase = totalPurchase;
        App.Player.last_purchase = DateTimeCheat.UtcNow.AddDays(-daysSincePurchase);
        // A negative value stores tick 0 in UTC, so daily credits look as if they were never
        // collected.
        App.Player.last_daily_credits = daysSinceDailyCredits < 0 ? new DateTime(0, DateTimeKind.Utc) : DateTimeCheat.UtcNow.AddDays(-daysSinceDailyCredits);
    }

    internal static VipRecognitionFriday FridayScene() {
        Host.Reset();
        LocalNotificationsPlugin.posted.Clear();
        PerkTests.Prefab<VIPGiftPopup>(popup => {
            PerkTests.Wire(popup.gameObject.AddComponent<StatViewReplicator>());
            PopupCloseAnimation close = popup.gameObject.AddComponent<PopupCloseAnimation>();
            close.openTween = popup.gameObject.AddComponent<TweenScale>();
            // closeAnimator is a non-public field, so reflection wires in the close animation the
            // popup uses.
            popup.GetType().GetField("closeAnimator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(popup, close);
        });
        return new GameObject("VipRecognitionFriday").AddComponent<VipRecognitionFriday>();
    }

    static void RunSeconds(int seconds) {
        for (int i = 0; i < seconds; i++) Host.RunFrame(1f);
    }

    static Dictionary<string, object> ScheduledGift() {
        return (Dictionary<string, object>)MiniJSON.Json.Deserialize(PlayerPrefs.GetString("player_scheduled_friday_gift"));
    }

    static DateTime ScheduledDate() {
        return DateTime.Parse((string)ScheduledGift()["target_date"]).Date;
    }

    [Fact]
    public void OnFridayTheGiftIsShownAndCollectingItCreditsThePlayer() {
        FridayScene();
        SetClock(Monday);
        SetPlayer(100f);
        App.Player.VipPoints = 2000;
        App.Player.credits = 1000m;
        // Six seconds of frames let the scheduler store the gift and post its notification.
        RunSeconds(6);

        Assert.Equal("Whale", ScheduledGift()["type"]);
        Assert.Equal(Friday.Date, ScheduledDate());
        var note = Assert.Single(LocalNotificationsPlugin.posted);
        // The reminder fires at 09:00 on Friday and repeats weekly.
        Assert.Equal((Friday.Date.AddHours(9), (Enum)NotificationInterval.WEEKLY), (note.fireDate, note.repeatInterval));
        Assert.Null(PerkTests.Shown<VIPGiftPopup>());

        SetClock(Friday);
        // On Friday, 31 seconds of frames are enough for the popup to appear.
        RunSeconds(31);
        VIPGiftPopup popup = PerkTests.Shown<VIPGiftPopup>();
        // Gift (the 4.99 package, nearest 4.50), VIP 3's 10%, total, description, stats' credits.
        Assert.Equal(new[] { "27,500", "2,750", "30,250", "(VIP 3 BONUS +10%)", "" }, Array.ConvertAll(popup.gameObject.GetComponentsInChildren<UILabel>(), l => l.text));
        Assert.Equal(Friday.Date.AddDays(7), ScheduledDate());

        StatsObserver observer = new StatsObserver();
        NotificationCenter.DefaultCenter.AddObserver(observer, "UpdatePlayerStats");
        popup.gameObject.SendMessage("CollectReward");
        NotificationCenter.DefaultCenter.RemoveObserver(observer, "UpdatePlayerStats");
        // Collecting adds the popup's total to the starting credits: 1000 + 27,500 + 2,750 =
        // 31,250.
        Assert.Equal(31250m, App.Player.credits);
        Assert.Equal("31250", PlayerPrefs.GetString("player_credits"));
        // Collecting posts UpdatePlayerStats exactly once.
        Assert.Equal(1, observer.posts);
        Assert.Equal(Friday.Date, DateTime.Parse(PlayerPrefs.GetString("last_friday_reward")).Date);
        RunSeconds(1);
        Assert.Null(PerkTests.Shown<VIPGiftPopup>());

        // SimulateStart(true) lets the popup come back after the reward was already collected on
        // the same day.
        VipRecognitionFriday.SimulateStart(true);
        RunSeconds(3);
        Assert.NotNull(PerkTests.Shown<VIPGiftPopup>());
    }

    [Fact]
    public void EachTypeOfPlayerHasItsNextGiftDate() {
        FridayScene();
        DateTime jan1 = new DateTime(2027, 1, 1), jan8 = jan1.AddDays(7);
        // (clock, total purchase, days since purchase, days since daily credits, gift date)
        var cases = new (DateTime, float, int, int, DateTime)[] {
            (Monday, 0f, 0, -1, jan1), (Monday, 0f, 0, 0, jan8), (Monday, 10f, 10, -1, Friday.Date),
            (Monday, 10f, 1, -1, jan1), (Monday, 100f, 0, -1, Friday.Date),
            (Friday, 0f, 0, -1, jan8), (Friday, 10f, 1, -1, jan1), (Friday, 100f, 0, -1, jan1),
        };
        // Each case sets the clock and the player history, resets the scheduler, then reads the
        // date it stored.
        foreach (var (clock, total, sincePurchase, sinceDaily, expected) in cases) {
            SetClock(clock);
            SetPlayer(total, sincePurchase, sinceDaily);
            VipRecognitionFriday.Reset();
            Assert.Equal(expected, ScheduledDate());
        }
    }

    [Fact]
    public void AGiftThatNoLongerAppliesIsRescheduledNotGranted() {
        FridayScene();
        SetClock(Monday);
        SetPlayer(0f);
        RunSeconds(6);
        Assert.Equal("NonBuyer", ScheduledGift()["type"]);

        // A first purchase on Tuesday: a buyer's gift comes a week after the purchase.
        SetClock(Monday.AddDays(1));
        SetPlayer(10f, 0);
        // OnBonusCollected makes the scheduler look at the player again, and the gift type changes
        // from NonBuyer to Buyer.
        NotificationCenter.DefaultCenter.PostNotification(this, "OnBonusCollected");
        Assert.Equal("Buyer", ScheduledGift()["type"]);
        Assert.Equal(new DateTime(2027, 1, 1), ScheduledDate());

        // Another purchase on Thursday: on Friday it is a day old.
        SetClock(new DateTime(2026, 12, 31, 10, 0, 0));
        // The purchase time is taken while the clock is set to the day before Friday; the clock
        // then moves to Friday.
        App.Player.last_purchase = DateTimeCheat.UtcNow;
        SetClock(new DateTime(2027, 1, 1, 10, 0, 0));
        RunSeconds(31);
        // A purchase only one day old means no gift is shown; the date moves on a week.
        Assert.Null(PerkTests.Shown<VIPGiftPopup>());
        Assert.Equal(new DateTime(2027, 1, 8), ScheduledDate());
    }

    [Fact]
    public void AMissedDateIsGrantedUnlessAGrantCameAfterIt() {
        VipRecognitionFriday friday = FridayScene();
        SetClock(Monday);
        SetPlayer(100f);
        RunSeconds(6);

        SetClock(Monday.AddDays(7));
        // A week past Monday, the Friday already gone by is still granted when the app runs.
        RunSeconds(31);
        Assert.NotNull(PerkTests.Shown<VIPGiftPopup>());
        Assert.Equal(new DateTime(2027, 1, 1), ScheduledDate());

        // A grant on Jan 2 (debug menu) covers the missed Jan 1.
        SetClock(new DateTime(2027, 1, 2, 10, 0, 0));
        // The debug grant is collected the day after the scheduled Friday, so the skipped date
        // counts as covered and no popup follows three days later.
        friday.DebugHackShowFridayAward();
        PerkTests.Shown<VIPGiftPopup>().gameObject.SendMessage("CollectReward");
        SetClock(new DateTime(2027, 1, 4, 10, 0, 0));
        RunSeconds(31);
        Assert.Null(PerkTests.Shown<VIPGiftPopup>());
    }

    [Fact]
    public void TheHighRollerButtonFollowsLevelsAndOpensThePerkWindow() {
        Host.Reset();
        App.Player.level = 4;
        App.Player.VipPoints = 2000;
        PerkTests.ComplimentaryWindowPrefab();
        GameObject balls = new GameObject("FloatyBalls");
        VIPHighRollerButtonUI button = PerkTests.Build<VIPHighRollerButtonUI>(null, b => {
            b.lockedState = new GameObject("Locked");
            b.unlockedState = new GameObject("Unlocked");
            b.lockedState.transform.parent = b.unlockedState.transform.parent = b.transform;
            b.floatyBallsEffect = balls;
        });
        // Each call sets the level and VIP points, posts the notification and checks which of the
        // two states is active.
        Action<int, int, string, bool, bool> check = (level, vipPoints, notification, locked, unlocked) => {
            App.Player.level = level;
            App.Player.VipPoints = vipPoints;
            NotificationCenter.DefaultCenter.PostNotification(this, notification);
            Assert.Equal(locked, button.lockedState.activeSelf);
            Assert.Equal(unlocked, button.unlockedState.activeSelf);
        };
        // Before any notification, neither state is active.
        Assert.False(button.lockedState.activeSelf || button.unlockedState.activeSelf);
        // In these four cases the VIP points decide the state: 500 points lock the button and 2000
        // unlock it, at level 5 and at level 20 alike.
        check(5, 500, "OnLevelUp", true, false);
        check(5, 2000, "UpdatePlayerStats", false, true);
        check(20, 500, "UpdatePlayerStats", true, false);
        check(20, 2000, "OnLevelUp", false, true);

        UICamera.Notify(button.gameObject, "OnClick", null);
        // The click turns high-roller mode on in PlayerPrefs and opens the complimentary perk
        // window.
        Assert.Equal(1, PlayerPrefs.GetInt("high_roller_mode", 0));
        VIPComplimentaryPerkWindow window = VIPComplimentaryPerkWindow.Instance;
        UICamera.Notify(window.activatePerkButton.gameObject, "OnClick", null);
        window.gameObject.SetActive(false);

        // A VIP perk is running: the click toggles the mode back and opens no window.
        UICamera.Notify(button.gameObject, "OnClick", null);
        Assert.Equal(0, PlayerPrefs.GetInt("high_roller_mode", 0));
        Assert.False(window.gameObject.activeSelf);

        // The floaty-balls effect runs only while the button is inactive: disabling the button
        // turns it on and enabling the button turns it off again.
        Assert.False(balls.activeSelf);
        button.gameObject.SetActive(false);
        Assert.True(balls.activeSelf);
        button.gameObject.SetActive(true);
        Assert.False(balls.activeSelf);
    }

    [Fact]
    public void TheEarlyAccessWindowShowsTheVipLevelRequired() {
        Host.Reset();
        Assert.Equal("3", PerkTests.Build<VIPEarlyAccessInfoWindow>(null).vipRequirementLabel.text);
    }
}
