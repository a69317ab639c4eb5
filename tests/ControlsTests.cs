using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ControlsTests {

    static SlotsEngine GameScene() {
        Host.Reset();
        Game.currentScene = Game.GameScenes.game;
        App.Config.gameName = "TAR";
        SlotsEngine engine = new GameObject("SlotsEngine").AddComponent<SlotsEngine>();
        new GameObject("Reels").AddComponent<ReelsManager>();
        new GameObject("Tutorial").AddComponent<UITutorialManager>();
        return engine;
    }

    // A button as the scene holds it: the flags are set before it wakes.
    static UIButton Button(bool spins, bool free, bool power, bool auto) {
        GameObject go = new GameObject("Button");
        go.SetActive(false);
        go.AddComponent<Collider>();
        UIButton button = go.AddComponent<UIButton>();
        DisableButtonDuringSpins d = go.AddComponent<DisableButtonDuringSpins>();
        d.disableDuringSpins = spins;
        d.disableDuringFreeSpins = free;
        d.disableDuringFreePowerUpActive = power;
        d.disableDuringAutoSpins = auto;
        go.SetActive(true);
        return button;
    }

    static void Post(string name) {
        NotificationCenter.DefaultCenter.PostNotification(null, name);
    }

    [Fact]
    public void EachFlagDisablesItsButtonUntilTheMatchingEnd() {
        GameScene();
        UIButton spin = Button(true, false, false, false), free = Button(false, true, false, false);
        UIButton power = Button(false, false, true, false), auto = Button(false, false, false, true);
        UIButton[] all = { spin, free, power, auto };
        string[,] pairs = { { "OnSpinStarted", "OnSpinEnded" }, { "OnFreeSpinsStart", "OnFreeSpinsEnd" },
            { "OnPowerUpActivated", "OnPowerUpStopped" }, { "OnAutoSpinStart", "OnAutoSpinEnd" } };
        for (int i = 0; i < all.Length; i++) {
            Post(pairs[i, 0]);
            for (int j = 0; j < all.Length; j++) Assert.Equal(i != j, all[j].isEnabled);
            Assert.False(all[i].GetComponent<Collider>().enabled);
            Post(pairs[i, 1]);
            foreach (UIButton b in all) Assert.True(b.isEnabled);
        }
    }

    [Fact]
    public void EndsAndEnablesWaitForSpinningReelsFreeSpinsAndAutoSpin() {
        SlotsEngine engine = GameScene();
        UIButton spinAndAuto = Button(true, false, false, true), free = Button(false, true, false, false);

        Post("OnSpinStarted");
        Post("OnAutoSpinStart");
        Post("OnAutoSpinEnd");
        Assert.False(spinAndAuto.isEnabled);
        Post("OnAutoSpinStart");
        Post("OnSpinEnded");
        Assert.False(spinAndAuto.isEnabled);
        Post("OnAutoSpinEnd");
        Assert.True(spinAndAuto.isEnabled);

        engine.machine.tokens.Add(SlotMachine.SpinType.RESPIN);
        free.gameObject.SetActive(false);
        free.gameObject.SetActive(true);
        Assert.False(free.isEnabled);
        engine.machine.tokens.Clear();
        Post("OnFreeSpinsEnd");
        Assert.True(free.isEnabled);

        // The tutorial's focus keeps controls on, except in the TAR game.
        UITutorialManager.Instance.IsFocused = true;
        Post("OnSpinStarted");
        Post("OnAutoSpinEnd");
        Assert.False(spinAndAuto.isEnabled);
        App.Config.gameName = "KINGOFOZ";
        Post("OnAutoSpinEnd");
        Assert.True(spinAndAuto.isEnabled);
        App.Config.gameName = "TAR";
    }

    [Fact]
    public void CollidersAndFreeSpinButtonsFollowTheSameNotifications() {
        SlotsEngine engine = GameScene();
        GameObject go = new GameObject("Area");
        go.SetActive(false);
        Collider area = go.AddComponent<Collider>();
        go.AddComponent<DisableColliderDuringSpins>().disableDuringFreeSpins = true;
        go.SetActive(true);
        GameObject fb = new GameObject("Bet");
        UIButton bet = fb.AddComponent<UIButton>();
        fb.AddComponent<DisableButtonDuringFreespins>();

        Post("OnSpinStarted");
        Assert.False(area.enabled);
        Post("OnSpinEnded");
        Assert.True(area.enabled);
        engine.machine.tokens.Add(SlotMachine.SpinType.FREESPIN);
        Post("OnFreeSpinsStart");
        Post("OnFreeSpinsEnd");
        Assert.False(area.enabled);
        Assert.True(bet.isEnabled);
        fb.SetActive(false);
        fb.SetActive(true);
        Assert.False(bet.isEnabled);
    }

    [Fact]
    public void SpinEmStartsTheFreeSpinsAndTheBarFadesAway() {
        GameScene();
        UIButton bet = Button(false, true, false, false);
        GameObject barObject = new GameObject("StartBar");
        Collider barCollider = barObject.AddComponent<Collider>();
        UISprite back = barObject.AddComponent<UISprite>();
        TweenAlpha fade = barObject.AddComponent<TweenAlpha>();
        fade.from = 0f;
        fade.to = 1f;
        fade.duration = 0.5f;
        fade.delay = 0.2f;
        FreeSpinStartBar bar = barObject.AddComponent<FreeSpinStartBar>();
        bar.buttonCollider = barCollider;
        bar.tweenAlphas = new[] { fade };
        new GameObject("FreeSpinUI").AddComponent<FreeSpinUI>().startBar = bar;
        GameObject spinEm = new GameObject("SpinEm");
        spinEm.AddComponent<FreeSpinSpinEmButton>();
        for (int i = 0; i < 10; i++) Host.RunFrame(0.1f);
        Assert.Equal(1f, back.alpha);

        UICamera.Notify(spinEm, "OnClick", null);
        Assert.False(barCollider.enabled);
        Assert.False(bet.isEnabled);
        for (int i = 0; i < 5; i++) Host.RunFrame(0.1f);
        Assert.True(barObject.activeSelf);
        Assert.True(back.alpha < 1f);
        for (int i = 0; i < 4; i++) Host.RunFrame(0.1f);
        Assert.Equal(0f, back.alpha);
        Assert.False(barObject.activeSelf);

        barObject.SetActive(true);
        Assert.True(barCollider.enabled);
    }

    static BonusWheelButton WheelScene(int spinsOwned, bool freeSpinDue, out GameObject wheel, out GameObject store) {
        Host.Reset();
        PlayerPrefs.SetInt("bonus_wheel_spins", spinsOwned);
        if (!freeSpinDue) {
            PlayerPrefs.SetString("bonus_wheel_next_free", System.DateTime.UtcNow.AddHours(5).Ticks.ToString());
        }
        wheel = new GameObject("Wheel");
        wheel.SetActive(false);
        new GameObject("BonusWheel").AddComponent<BonusWheelManager>().wheelWindow = wheel;
        store = BuyWindow();
        store.SetActive(false);
        Resources.Register("BonusWheelBuyWindow", store);
        GameObject go = new GameObject("WheelButton");
        go.SetActive(false);
        BonusWheelButton button = go.AddComponent<BonusWheelButton>();
        button.countLabel = new GameObject("Count").AddComponent<UILabel>();
        button.timerLabel = new GameObject("Timer").AddComponent<UILabel>();
        button.button = new GameObject("Button");
        button.plusButton = new GameObject("Plus");
        go.SetActive(true);
        return button;
    }

    static GameObject BuyWindow() {
        GameObject go = new GameObject("BuyWindow");
        BonusWheelBuyWindow window = go.AddComponent<BonusWheelBuyWindow>();
        for (int i = 0; i < 3; i++) {
            window.spins[i] = new GameObject("Spins").AddComponent<UILabel>();
            window.price[i] = new GameObject("Price").AddComponent<UILabel>();
        }
        window.buy2ndWedgeButton = new GameObject("Wedge");
        return go;
    }

    [Fact]
    public void WheelButtonShowsSpinsAndTimerAndOpensWheelOrStore() {
        BonusWheelButton button = WheelScene(3, false, out GameObject wheel, out GameObject store);
        Host.RunFrame(0.5f);
        Assert.Equal("3", button.countLabel.text);
        Assert.Matches("^0[45]:[0-5][0-9]:[0-5][0-9]$", button.timerLabel.text);
        UICamera.Notify(button.button, "OnClick", null);
        Assert.True(wheel.activeSelf);

        button = WheelScene(0, false, out wheel, out store);
        Host.RunFrame(0.5f);
        Assert.Equal("0", button.countLabel.text);
        UICamera.Notify(button.button, "OnClick", null);
        Assert.False(wheel.activeSelf);
        BonusWheelBuyWindow shown = Object.FindObjectOfType<BonusWheelBuyWindow>();
        Assert.NotNull(shown);

        BonusWheelManager.HardReset();
        Assert.Equal("1", button.countLabel.text);
        Host.RunFrame(1f);
        Assert.Equal("SPIN NOW", button.timerLabel.text);

        // The plus button opens the spin packs first, then the wheel.
        shown.gameObject.SetActive(false);
        UICamera.Notify(button.plusButton, "OnClick", null);
        Assert.True(shown.gameObject.activeSelf);
        Assert.False(wheel.activeSelf);
        shown.gameObject.SetActive(false);
        Host.RunFrame(0.1f);
        Assert.True(wheel.activeSelf);
    }

    [Fact]
    public void BuyWindowListsThreePacksAndAFailedWedgePurchaseRestoresItsButton() {
        Host.Reset();
        GameObject go = BuyWindow();
        BonusWheelBuyWindow window = go.GetComponent<BonusWheelBuyWindow>();
        Host.RunFrame(0.1f);
        Assert.Equal(new[] { "$1.99", "$4.99", "$9.99" }, System.Array.ConvertAll(window.price, l => l.text));
        Assert.Equal(new[] { "3 spins", "10 spins", "25 spins" }, System.Array.ConvertAll(window.spins, l => l.text));

        List<string> failed = new List<string>();
        bool wedgeShownDuringPurchase = true;
        System.Action<NativePurchase> onFailed = p => { failed.Add(p.Sku); wedgeShownDuringPurchase = window.buy2ndWedgeButton.activeSelf; };
        App.Purchases.addPurchaseListener(null, onFailed);
        go.SendMessage("PurchasePack2");
        go.SendMessage("JackpotWedgePurchase");
        App.Purchases.RemovePurchaseListeners(null, onFailed);
        Assert.Equal(new[] { "special_wheel_10", "special_jackpot1_wedge" }, failed);
        Assert.False(wedgeShownDuringPurchase);
        Assert.True(window.buy2ndWedgeButton.activeSelf);
    }
}
