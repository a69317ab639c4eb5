using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MachinesTests {

    class Seen {
        public int loadingSoon;
        void OnLevelLoadingSoon() { loadingSoon++; }
    }

    static LevelDefinition Level(string name, string release = "", string expiry = null) {
        LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
        level.levelName = level.name = name;
        level.unlockLevel = 10;
        level.releaseDate = release;
        level.expirationDate = expiry;
        return level;
    }

    static string Day(double days) {
        return DateTimeCheat.UtcNow.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss");
    }

    // The game's core as the main scene holds it; the first level is loaded on the first frame.
    static LevelManager Core(params LevelDefinition[] levels) {
        Host.Reset();
        App.Config.gameName = App.Config.gamePathName = "TAR";
        GameColorTheme.FlushStatics();
        App.Player.level = 20;
        LevelManager manager = new GameObject("LevelManager").AddComponent<LevelManager>();
        manager.levels = levels;
        SlotsEngine engine = new GameObject("SlotsEngine").AddComponent<SlotsEngine>();
        engine.overlay = new GameObject("Overlay");
        engine.overlay.SetActive(false);
        new GameObject("GameControlUI").AddComponent<GameControlUI>().spinControls = new GameObject("SpinControls");
        Host.RunFrame(0.1f);
        return manager;
    }

    static T Add<T>(GameObject parent, string name) where T : Component {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    // What the scene's serializer would set on a private serialized field.
    static void Serialized(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static UIAtlas Atlas(string name, params string[] sprites) {
        UIAtlas atlas = new GameObject(name).AddComponent<UIAtlas>();
        foreach (string sprite in sprites) {
            atlas.spriteList.Add(new UIAtlas.Sprite { name = sprite, outer = new Rect(0, 0, 40, 20) });
        }
        return atlas;
    }

    // A screen as its scene holds it: built inactive, every widget or object field filled with a child
    // (each under a holder of its own), the machine-unlock settings for this game, then activated.
    static T Screen<T>(bool useSprites = false) where T : MonoBehaviour {
        GameObject root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        T screen = root.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
            if (f.FieldType != typeof(GameObject) && !f.FieldType.IsSubclassOf(typeof(Component))) continue;
            GameObject child = Add<Transform>(Add<Transform>(root, f.Name + "Holder").gameObject, f.Name).gameObject;
            f.SetValue(screen, f.FieldType == typeof(GameObject) ? child : typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(f.FieldType).Invoke(child, null));
        }
        if (typeof(T).GetField("gameSettings", BindingFlags.Instance | BindingFlags.NonPublic) != null) {
            Serialized(screen, "gameSettings", new List<GameMachineUnlockSettings> { new GameMachineUnlockSettings { gameName = GlobalGameNames.GameNames.TAR, useSprites = useSprites } });
        }
        root.SetActive(true);
        return screen;
    }

    // The level transition ran: the machine is the level's and the overlay is lifted.
    static void AssertSwitched(LevelDefinition level, Seen seen, int switches) {
        Assert.True(SlotsEngine.Instance.overlay.activeSelf && !GameControlUI.Instance.spinControls.activeSelf);
        Assert.Equal(switches, seen.loadingSoon);
        Wait(1.6f);
        Assert.Same(level, LevelManager.CurrentLevel);
        Assert.Equal(level.levelName, PlayerPrefs.GetString("last_level"));
        Assert.Equal(level.machineType, SlotsEngine.Instance.machine.type);
        Assert.False(SlotsEngine.Instance.overlay.activeSelf);
        GameControlUI.Instance.spinControls.SetActive(true);
    }

    static void Wait(float seconds) {
        for (float t = 0; t < seconds; t += 0.1f) Host.RunFrame(0.1f);
    }

    [Fact]
    public void LevelsFollowReleaseDatesExpiryEventsAndLevel() {
        Host.Reset();
        MachineSoundSet defaultSounds = ScriptableObject.CreateInstance<MachineSoundSet>();
        Resources.Register("ReelSoundSet_Default", defaultSounds);
        LevelDefinition past = Level("Past", Day(-30)), near = Level("Near", Day(3)), far = Level("Far", Day(30));
        LevelDefinition recent = Level("Recent", Day(-2)), expired = Level("Expired", "0", Day(-1)), bad = Level("Bad", "someday");
        LevelDefinition party = Level("Party");
        party.isGameEvent = true;
        StringWriter errors = new StringWriter();
        TextWriter console = Console.Error;
        Console.SetError(errors);
        try {
            Core(past, near, far, recent, expired, bad, party);
        } finally {
            Console.SetError(console);
        }

        Assert.Same(defaultSounds, past.soundSet);
        Assert.True(past.enabled && past.IsAvailableRightNow && !past.IsStillLocked);
        Assert.True(near.enabled && !near.IsAvailableRightNow && LevelManager.isMachineComingsoon(near));
        Assert.False(far.enabled || far.IsAvailableRightNow);
        Assert.True(recent.IsAvailableRightNow && recent.IsStillLocked);
        Assert.True(expired.isLimitedTime && !expired.IsAvailableRightNow);
        Assert.Contains("Bad could not parse release date: someday", errors.ToString());
        Assert.True(!bad.isTimedRelease && bad.IsAvailableRightNow);

        App.Player.level = 5;
        Assert.True(!past.IsAvailableRightNow && past.IsStillLocked);
        App.Player.level = 20;

        Assert.True(party.IsAvailableRightNow);
        GameEventsManager events = new GameObject("GameEvents").AddComponent<GameEventsManager>();
        Assert.False(party.IsAvailableRightNow);
        events.events.Add(new GameEventsManager.ScheduledEvent { type = GameEvent.Type.WinningsTarget, start = DateTimeCheat.UtcNow.AddHours(-1), end = DateTimeCheat.UtcNow.AddHours(1) });
        Assert.True(party.IsAvailableRightNow);

        DateTimeCheat.Days = 5;
        try {
            Assert.True(near.IsAvailableRightNow && !LevelManager.isMachineComingsoon(near));
        } finally {
            DateTimeCheat.Days = 0;
        }
    }

    [Fact]
    public void TheClientVersionSymbolColoursAndEffectsComeFromTheDefinition() {
        LevelDefinition level = Level("ReelsOne");
        Core(level);
        level.minimumClientVersion = 21;
        DeviceIdPlugin.clientVersion = "1.20.3";
        try {
            Assert.False(level.isVersionOK || level.IsAvailableRightNow || level.IsStillLocked);
            DeviceIdPlugin.clientVersion = "1.21.0";
            Assert.True(level.isVersionOK && level.IsAvailableRightNow);
        } finally {
            DeviceIdPlugin.clientVersion = null;
        }

        level.specialSymbolColors = new List<LevelDefinition.SpecialSymbolColor> { new LevelDefinition.SpecialSymbolColor { symbolName = "wi", color = Color.black } };
        Assert.Equal(Color.black, level.GetSpecialSymbolColor("wi", Color.white));
        Assert.Equal(Color.white, level.GetSpecialSymbolColor("bo", Color.white));

        Serialized(level, "specialSymbolFX", false);
        Assert.False(level.useSpecialSymbolFX);
        SlotsEngine.Instance.machine.type = SlotMachine.MachineType.ThunderBuffalo;
        Assert.True(level.useSpecialSymbolFX);
    }

    [Fact]
    public void TheInGameMachineButtonSwitchesMachinesAndTheStageButtonShowsItsStage() {
        LevelDefinition buffalo = Level("ThunderBuffalo", Day(-30));
        buffalo.machineType = SlotMachine.MachineType.ThunderBuffalo;
        Core(Level("ReelsOne"), buffalo);
        Seen seen = new Seen();
        NotificationCenter.DefaultCenter.AddObserver(seen, "OnLevelLoadingSoon");
        NotificationCenter.DefaultCenter.PostNotification(null, "OnAutoSpinStart");

        InGameLoadLevel button = Screen<InGameLoadLevel>();
        UICamera.Notify(button.gameObject, "OnClick", null);
        Assert.False(SlotsEngine.Instance.HasState(SlotsEngine.State.AUTOSPIN));
        Assert.Equal(0, seen.loadingSoon);

        button.gameLogosAtlas.spriteList.Add(new UIAtlas.Sprite { name = "ThunderBuffalo_title", outer = new Rect(0, 0, 40, 20) });
        button.titleSprite.atlas = button.gameLogosAtlas;
        button.SetLevel("ReelsOne");
        Assert.False(button.titleSprite.gameObject.activeSelf);
        button.SetLevel("ThunderBuffalo");
        Assert.Equal("ThunderBuffalo", button.decal.spriteName);
        Assert.True(button.titleSprite.gameObject.activeSelf);
        Assert.Equal(new Vector3(40, 20, 1), button.titleSprite.transform.localScale);
        UICamera.Notify(button.gameObject, "OnClick", null);
        AssertSwitched(buffalo, seen, 1);

        StageHandler stages = new GameObject("Stages").AddComponent<StageHandler>();
        stages.stages = new[] { new GameObject("Stage0"), new GameObject("Stage1"), new GameObject("Stage2") };
        stages.stages[2].SetActive(false);
        Texture stageLogo = new Texture2D(64, 64);
        Resources.Register("atlas/TAR/GameLogos/stage2", stageLogo);
        NextStageButton next = Screen<NextStageButton>();
        next.SetupButton(2);
        Assert.Same(stageLogo, next.icon.mainTexture);
        UICamera.Notify(next.gameObject, "OnClick", null);
        Assert.True(stages.stages[2].activeSelf && !stages.stages[0].activeSelf && !stages.stages[1].activeSelf);
    }

    [Fact]
    public void TheMachineUnlockedWindowsShowTheMachineAndPlayIt() {
        LevelDefinition one = Level("ReelsOne"), soon = Level("Soon", Day(3)), buffalo = Level("ThunderBuffalo"), next = Level("Birthday");
        one.gameLogo = new Texture2D(300, 150);
        buffalo.machineType = SlotMachine.MachineType.ThunderBuffalo;
        next.unlockLevel = 40;
        Core(buffalo, soon, one, next);
        Seen seen = new Seen();
        NotificationCenter.DefaultCenter.AddObserver(seen, "OnLevelLoadingSoon");
        Localization.instance.languages = new[] {
            new Localization.Language { name = "en", entries = { { "come_back_on", "Come back on" }, { "to_play_exclamation", "to play!" } } },
            new Localization.Language { name = "ja", entries = { { "ThunderBuffalo", "Buffalo JA" }, { "level_upper", "LV {0}" } } }
        };

        NewMachineUnlockedWindow unlocked = Screen<NewMachineUnlockedWindow>();
        Assert.True(unlocked.EnabledInThisGame());
        unlocked.SetGame("Soon");
        Assert.Equal("Come back on " + soon.releaseDate + " to play!", unlocked.dateLockLabel.text);
        Assert.False(unlocked.playNowButton.activeSelf);
        unlocked.SetGame("ReelsOne");
        Assert.True(unlocked.playNowButton.activeSelf && !unlocked.dateLockLabel.gameObject.activeSelf);
        Assert.True(unlocked.gameTexture.gameObject.activeSelf && !unlocked.machineSprite.gameObject.activeSelf);
        Assert.Equal(new Vector3(300, 150, 1), unlocked.gameTexture.transform.localScale);
        Assert.False(unlocked.subtitleLabel.transform.parent.gameObject.activeSelf);
        UICamera.Notify(unlocked.playNowButton, "OnClick", null);
        AssertSwitched(one, seen, 1);

        GameColorTheme theme = ScriptableObject.CreateInstance<GameColorTheme>();
        theme.gameLogos = Atlas("GameLogos", "ThunderBuffalo_title", "Birthday_title");
        Resources.Register("game/TAR/ColorTheme_TAR", theme);
        Localization.instance.currentLanguage = "ja";
        MachineUnlockedShowNextWindow showNext = Screen<MachineUnlockedShowNextWindow>(true);
        Assert.False(showNext.playNowButton.activeSelf || showNext.nextMachineGroup.activeSelf);
        showNext.SetGame("ThunderBuffalo", "Birthday");
        Assert.Same(theme.gameLogos, showNext.machineSprite.atlas);
        Assert.Equal("ThunderBuffalo", showNext.machineSprite.spriteName);
        Assert.Equal("Birthday_title", showNext.nextMachineTitleSprite.spriteName);
        Assert.Equal("LV 40", showNext.nextMachineLevelLabel.text);
        Assert.True(showNext.nextMachineAvailGroup.activeSelf && !showNext.nextMachineNoGroup.activeSelf);
        Assert.NotNull(showNext.subtitleLabel.GetComponent<TypewriterEffect>());
        Wait(1f);
        Assert.Equal("Buffalo JA", showNext.subtitleLabel.text);
        showNext.gameObject.SendMessage("onUnlockedAniFinished");
        Assert.True(showNext.playNowButton.activeSelf && showNext.closeButton.activeSelf && showNext.nextMachineGroup.activeSelf);
        Assert.False(showNext.machineShine.activeSelf);
        UICamera.Notify(showNext.playNowButton, "OnClick", null);
        AssertSwitched(buffalo, seen, 2);
    }

    [Fact]
    public void TheEventScreensShowTheEventAndTakeTheChoice() {
        LevelDefinition buffalo = Level("ThunderBuffalo");
        Core(Level("ReelsOne"), buffalo);
        BirthdaySlotMachine birthday = new BirthdaySlotMachine();
        SlotsEngine.Instance.machine = birthday;
        BirthdayPartyChoiceSelection party = Screen<BirthdayPartyChoiceSelection>();
        party.choiceButtons = new List<GameObject> { Add<Transform>(party.gameObject, "A").gameObject, Add<Transform>(party.gameObject, "B").gameObject };
        Host.RunFrame(0.1f);
        Assert.Equal("CHOOSE ONE", party.glowChooseOneText.Text);
        UICamera.Notify(party.choiceButtons[1], "OnClick", null);
        Assert.True(birthday.featureSet == 1 && !party.gameObject.activeSelf);
        party.Show();
        UICamera.Notify(party.randomPick.gameObject, "OnClick", null);
        Assert.True(party.chosenIndex == -1 && birthday.featureSet == 1 && !party.gameObject.activeSelf);

        Localization.instance.languages = new[] { new Localization.Language { name = "en", entries = { { "choose_a_machine", "Pick a machine for {0} spins" } } } };
        Localization.instance.currentLanguage = "en";
        MachineStateManager machines = new GameObject("MachineStateManager").AddComponent<MachineStateManager>();
        machines.AllowMachineLaunching(false);
        machines.HandleUnlockedMachineClicked("ThunderBuffalo");
        PlayerPrefs.SetString("special_end_" + SpecialsManager.extra_bonus_spins, DateTimeCheat.UtcNow.AddDays(1).Ticks.ToString());
        BonusSpinsChooseMachine choose = Screen<BonusSpinsChooseMachine>();
        Assert.Equal("[ffffff]Pick a machine for [-]5[ffffff] spins[-]", choose.chooseAMachine.text);
        machines.HandleUnlockedMachineClicked("ThunderBuffalo");
        Wait(0.2f);
        Assert.Same(buffalo, LevelManager.CurrentLevel);

        SlotsEngine.Instance.currentGameEvent = new GameEvent {
            rewards = { new GameEvent.Reward { name = "Gold", softCurrencyTarget = 1000 }, new GameEvent.Reward { name = "Diamond", softCurrencyTarget = 20000 } },
            score = 5000, hardCurrencyAmount = 3, spinCurrency = 4, currencyExchange = 2, lastWinPoints = 1500
        };
        CasinoRoyaleUIManager royale = Screen<CasinoRoyaleUIManager>();
        UISlider slider = royale.GetComponentInChildren<UISlider>();
        slider.sliderValue = 0f;
        TweenScale tooltip = royale.GetComponentInChildren<TweenScale>();
        tooltip.eventReceiver = royale.gameObject;
        tooltip.gameObject.SetActive(false);
        Host.RunFrame(0.1f);
        royale.UpdateLabel();
        string labels = string.Join("|", Array.ConvertAll(royale.gameObject.GetComponentsInChildren<UILabel>(), l => l.text));
        Assert.Equal("SCORE: 5,000|TARGET: 20,000|3|+2 SPINS|COST:  1|4\nSPINS|WIN: 1,500", labels);
        Assert.Equal("icon_diamond_ingame", royale.GetComponentInChildren<UISprite>().spriteName);
        Wait(0.5f);
        Assert.InRange(slider.sliderValue, 0.05f, 0.2f);
        Wait(6f);
        Assert.InRange(slider.sliderValue, 0.249f, 0.25f);

        NotificationCenter.DefaultCenter.PostNotification(null, "ShowEventTooltip");
        Assert.True(tooltip.gameObject.activeSelf);
        Wait(2f);
        Assert.Equal(1f, tooltip.transform.localScale.y);
        Wait(4.5f);
        Assert.True(tooltip.gameObject.activeSelf && tooltip.transform.localScale.y < 1f);
        Wait(1.5f);
        Assert.False(tooltip.gameObject.activeSelf);

        EventsAtlasLoader loader = Screen<EventsAtlasLoader>();
        UIAtlas eventAtlas = Atlas("EventAtlas", "icon_diamond_ingame");
        Resources.Register("prefabs/SharedEventsAtlases/Event_WinningsTarget_Atlas", eventAtlas.gameObject);
        EventsAtlasLoader.Instance.ChangeAtlas(GameEvent.Type.WinningsTarget);
        Assert.Same(eventAtlas, loader.referenceAtlas.replacement);
        Assert.Equal(1, loader.referenceAtlas.GetListOfSprites("icon_diamond").size);
    }
}
