/*
 * Covers controls that turn off while spins, free spins, power-ups or auto-spins run, the
 * free-spin start bar and its Spin 'Em button, and the bonus wheel button with its buy window.
 * GameScene resets the host and builds the game scene's ReelsManager, UITutorialManager and
 * SlotsEngine; Control builds a collider, optionally a UIButton, and a disabling component whose
 * four flags are set by reflection before the object is activated. Tests post NotificationCenter
 * messages through Post and read On, and the wheel tests seed PlayerPrefs and register a buy
 * window under Resources before building the button.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ControlsTests {

    static SlotsEngine GameScene() {
        Host.Reset();
        Game.currentScene = Game.GameScenes.game;
        App.Config.gameName = "TAR";
        new GameObject("Reels").AddComponent<ReelsManager>();
        new GameObject("Tutorial").AddComponent<UITutorialManager>();
        return new GameObject("SlotsEngine").AddComponent<SlotsEngine>();
    }

    // A button (or a collider) as the scene holds it, its flag (4: spins and autospins) set before it wakes.
    static GameObject Control(bool button, int flag) {
        GameObject go = new GameObject("Control");
        go.SetActive(false);
        go.AddComponent<Collider>();
        if (button) go.AddComponent<UIButton>();
        MonoBehaviour d = button ? go.AddComponent<DisableButtonDuringSpins>() : (MonoBehaviour)go.AddComponent<DisableColliderDuringSpins>();
        string[] flags = { "disableDuringSpins", "disableDuringFreeSpins", "disableDuringFreePowerUpActive", "disableDuringAutoSpins" };
        // && binds tighter than ||, so a field is true when its index equals flag, or when flag is
        // 4 and the index is 0 or 3: flag 4 sets disableDuringSpins and disableDuringAutoSpins,
        // flag 1 only disableDuringFreeSpins. A misspelt name makes GetField return null and
        // SetValue throw.
        for (int i = 0; i < 4; i++) d.GetType().GetField(flags[i]).SetValue(d, i == flag || flag == 4 && i % 3 == 0);
        go.SetActive(true);
        return go;
    }

    static bool On(GameObject control) {
        UIButton b = control.GetComponent<UIButton>();
        // On means usable: the collider is enabled and, when a UIButton is present, it is enabled
        // too; a collider-only control skips the button check.
        return control.GetComponent<Collider>().enabled && (b == null || b.isEnabled);
    }

    static void Post(params string[] names) {
        foreach (string name in names) NotificationCenter.DefaultCenter.PostNotification(null, name);
    }

    [Fact]
    public void EachFlagDisablesItsButtonOrColliderUntilTheMatchingEnd() {
        GameScene();
        string[] starts = { "OnSpinStarted", "OnFreeSpinsStart", "OnPowerUpActivated", "OnAutoSpinStart" };
        string[] ends = { "OnSpinEnded", "OnFreeSpinsEnd", "OnPowerUpStopped", "OnAutoSpinEnd" };
        GameObject[] controls = new GameObject[8];
        // Controls 0 to 3 are buttons and 4 to 7 colliders, with j % 4 giving flags 0 to 3, so
        // every flag is tried on both kinds.
        for (int j = 0; j < 8; j++) controls[j] = Control(j < 4, j % 4);
        for (int i = 0; i < 4; i++) {
            Post(starts[i]);
            // After start i only the two controls with flag i are off, and its matching end must
            // turn both back on before the next pair.
            for (int j = 0; j < 8; j++) Assert.Equal(i != j % 4, On(controls[j]));
            Post(ends[i]);
            Assert.All(controls, c => Assert.True(On(c)));
        }
    }

    [Fact]
    public void EndsAndEnablesWaitForSpinningReelsFreeSpinsAndAutoSpin() {
        SlotsEngine engine = GameScene();
        GameObject spinAndAuto = Control(true, 4), free = Control(true, 1);
        GameObject bet = new GameObject("Bet");
        bet.AddComponent<Collider>();
        bet.AddComponent<UIButton>();
        bet.AddComponent<DisableButtonDuringFreespins>();

        // An auto-spin end while the reels still spin keeps the control off, and a spin end while
        // auto-spin still runs keeps it off too; only when neither is running does it come back.
        Post("OnSpinStarted", "OnAutoSpinStart", "OnAutoSpinEnd");
        Assert.False(On(spinAndAuto));
        Post("OnAutoSpinStart", "OnSpinEnded");
        Assert.False(On(spinAndAuto));
        Post("OnAutoSpinEnd");
        Assert.True(On(spinAndAuto));

        Post("OnFreeSpinsStart");
        Assert.False(On(bet));
        // A RESPIN token still in the machine keeps the free-spin control off after
        // OnFreeSpinsEnd, while the bet button comes back; once the token is FREESPIN, re-enabling
        // the bet button leaves it off.
        engine.machine.tokens.Add(SlotMachine.SpinType.RESPIN);
        Post("OnFreeSpinsEnd");
        Assert.False(On(free));
        Assert.True(On(bet));
        engine.machine.tokens[0] = SlotMachine.SpinType.FREESPIN;
        bet.SetActive(false);
        bet.SetActive(true);
        Assert.False(On(bet));

        // The tutorial's focus keeps controls on, except in the TAR game.
        UITutorialManager.Instance.IsFocused = true;
        // In TAR the started spin with no end keeps the control off; under another game name the
        // same auto-spin end turns it on though OnSpinEnded never came. gameName is put back
        // because App.Config is static.
        Post("OnSpinStarted", "OnAutoSpinEnd");
        Assert.False(On(spinAndAuto));
        App.Config.gameName = "KINGOFOZ";
        Post("OnAutoSpinEnd");
        Assert.True(On(spinAndAuto));
        App.Config.gameName = "TAR";
    }

    [Fact]
    public void SpinEmStartsTheFreeSpinsAndTheBarFadesAway() {
        GameScene();
        GameObject free = Control(true, 1);
        GameObject barObject = new GameObject("StartBar");
        UISprite back = barObject.AddComponent<UISprite>();
        TweenAlpha fade = barObject.AddComponent<TweenAlpha>();
        // The fade starts 0.2 seconds after it is played and lasts 0.5, so it ends 0.7 seconds
        // after the click.
        fade.from = 0f;
        fade.duration = 0.5f;
        fade.delay = 0.2f;
        FreeSpinStartBar bar = barObject.AddComponent<FreeSpinStartBar>();
        bar.buttonCollider = barObject.AddComponent<Collider>();
        bar.tweenAlphas = new[] { fade };
        new GameObject("FreeSpinUI").AddComponent<FreeSpinUI>().startBar = bar;
        GameObject spinEm = new GameObject("SpinEm");
        spinEm.AddComponent<FreeSpinSpinEmButton>();
        // One second of frames before the click leaves the bar fully opaque: nothing starts the
        // fade by itself.
        for (int i = 0; i < 10; i++) Host.RunFrame(0.1f);
        Assert.Equal(1f, back.alpha);

        UICamera.Notify(spinEm, "OnClick", null);
        Assert.False(bar.buttonCollider.enabled);
        Assert.False(On(free));
        // 0.5 seconds is 0.3 into the fade, so the bar is still shown and partly faded; 0.9
        // seconds is past the 0.7 total, by which time it is hidden at alpha 0.
        for (int i = 0; i < 5; i++) Host.RunFrame(0.1f);
        Assert.True(barObject.activeSelf && back.alpha < 1f);
        for (int i = 0; i < 4; i++) Host.RunFrame(0.1f);
        Assert.False(barObject.activeSelf || back.alpha > 0f);
        // Showing the bar again must re-enable the button collider that the click turned off.
        barObject.SetActive(true);
        Assert.True(bar.buttonCollider.enabled);
    }

    static BonusWheelButton WheelScene(int spinsOwned, out GameObject wheel) {
        Host.Reset();
        PlayerPrefs.SetInt("bonus_wheel_spins", spinsOwned);
        // The next free spin is stored as UTC ticks five hours ahead; after the half-second frame
        // the timer reads 04:59:59 or 05:00:00, hence the regex.
        PlayerPrefs.SetString("bonus_wheel_next_free", System.DateTime.UtcNow.AddHours(5).Ticks.ToString());
        wheel = new GameObject("Wheel");
        wheel.SetActive(false);
        new GameObject("BonusWheel").AddComponent<BonusWheelManager>().wheelWindow = wheel;
        GameObject store = BuyWindow().gameObject;
        store.SetActive(false);
        // Registered as a Resources entry; a zero-spin click is expected to open this window,
        // which the test then finds with FindObjectOfType.
        Resources.Register("BonusWheelBuyWindow", store);
        GameObject go = new GameObject("WheelButton");
        go.SetActive(false);
        BonusWheelButton button = go.AddComponent<BonusWheelButton>();
        button.countLabel = new GameObject("Count").AddComponent<UILabel>();
        button.timerLabel = new GameObject("Timer").AddComponent<UILabel>();
        button.button = new GameObject("Button");
        button.plusButton = new GameObject("Plus");
        go.SetActive(true);
        Host.RunFrame(0.5f);
        return button;
    }

    static BonusWheelBuyWindow BuyWindow() {
        BonusWheelBuyWindow window = new GameObject("BuyWindow").AddComponent<BonusWheelBuyWindow>();
        // Fills the window's three spin and price slots with labels.
        for (int i = 0; i < 3; i++) {
            window.spins[i] = new GameObject("Spins").AddComponent<UILabel>();
            window.price[i] = new GameObject("Price").AddComponent<UILabel>();
        }
        window.buy2ndWedgeButton = new GameObject("Wedge");
        return window;
    }

    [Fact]
    public void WheelButtonShowsSpinsAndTimerAndOpensWheelOrStore() {
        BonusWheelButton button = WheelScene(3, out GameObject wheel);
        Assert.Equal("3", button.countLabel.text);
        Assert.Matches("^0[45]:[0-5][0-9]:[0-5][0-9]$", button.timerLabel.text);
        UICamera.Notify(button.button, "OnClick", null);
        Assert.True(wheel.activeSelf);

        button = WheelScene(0, out wheel);
        Assert.Equal("0", button.countLabel.text);
        UICamera.Notify(button.button, "OnClick", null);
        GameObject store = Object.FindObjectOfType<BonusWheelBuyWindow>().gameObject;
        Assert.False(wheel.activeSelf);

        // A hard reset is expected to grant one spin and, one second later, show SPIN NOW in place
        // of the countdown.
        BonusWheelManager.HardReset();
        Assert.Equal("1", button.countLabel.text);
        Host.RunFrame(1f);
        Assert.Equal("SPIN NOW", button.timerLabel.text);

        // The plus button opens the spin packs first, then the wheel.
        store.SetActive(false);
        UICamera.Notify(button.plusButton, "OnClick", null);
        Assert.True(store.activeSelf && !wheel.activeSelf);
        store.SetActive(false);
        Host.RunFrame(0.1f);
        Assert.True(wheel.activeSelf);
    }

    [Fact]
    public void BuyWindowListsThreePacksAndAFailedWedgePurchaseRestoresItsButton() {
        Host.Reset();
        BonusWheelBuyWindow window = BuyWindow();
        Host.RunFrame(0.1f);
        Assert.Equal(new[] { "$1.99", "$4.99", "$9.99" }, System.Array.ConvertAll(window.price, l => l.text));
        Assert.Equal(new[] { "3 spins", "10 spins", "25 spins" }, System.Array.ConvertAll(window.spins, l => l.text));

        List<string> failed = new List<string>();
        // Each failure records the SKU with the wedge button's state at that moment: pack 2 fails
        // with the button still shown, the wedge purchase fails with it hidden, and afterwards it
        // is shown again. The listener is removed so it stays off the shared App.Purchases.
        System.Action<NativePurchase> onFailed = p => failed.Add(p.Sku + window.buy2ndWedgeButton.activeSelf);
        App.Purchases.addPurchaseListener(null, onFailed);
        window.gameObject.SendMessage("PurchasePack2");
        window.gameObject.SendMessage("JackpotWedgePurchase");
        App.Purchases.RemovePurchaseListeners(null, onFailed);
        Assert.Equal(new[] { "special_wheel_10True", "special_jackpot1_wedgeFalse" }, failed);
        Assert.True(window.buy2ndWedgeButton.activeSelf);
    }
}
