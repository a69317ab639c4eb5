/*
 * Builds the core of the main scene (level manager, slots engine and game controls) from level
 * definitions made by hand. It then checks when levels become available, how each switching screen
 * loads a machine, how the event screens show the running event, and which theme and resources the
 * configured game loads. Core resets the host, sets the game to TAR and the player to level 20,
 * runs the first frame and registers a Seen observer for the loading notification. AssertSwitched
 * checks that one switch started, waits for the load and clears the count for the next switch.
 * Screen builds a UI screen inactive, gives each GameObject or component field a child, and
 * activates it, and Resources.Register places assets at the paths the code loads from.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static ScenePart;

public class MachinesTests {

    /// <summary>
    /// Counts how often the loading notification reaches it; AssertSwitched expects exactly one per
    /// switch.
    /// </summary>
    class Seen {
        public int loadingSoon;
        void OnLevelLoadingSoon() { loadingSoon++; }
    }

    /// <summary>
    /// Makes a level that unlocks at 10 with the given release and expiry strings. The tests show
    /// that the default empty release, and also an unparsable one such as "someday", leave the
    /// level available.
    /// </summary>
    static LevelDefinition Level(string name, string release = "", string expiry = null) {
        LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
        level.levelName = level.name = name;
        level.unlockLevel = 10;
        level.releaseDate = release;
        level.expirationDate = expiry;
        return level;
    }

    /// <summary>
    /// A date the given number of days from the adjustable clock's now, in minute-precision text.
    /// For example, Day(3) is three days ahead and Day(-30) thirty days back.
    /// </summary>
    static string Day(double days) => DateTimeCheat.UtcNow.AddDays(days).ToString("yyyy-MM-dd HH:mm");

    // The core of the main scene; LevelManager loads the first level on the first frame.
    static Seen Core(params LevelDefinition[] levels) {
        // Game name and path are both TAR. The theme statics are flushed so no theme cached by an
        // earlier test stays, and the player sits at 20, above every level's unlock of 10.
        Host.Reset();
        App.Config.gameName = App.Config.gamePathName = "TAR";
        GameColorTheme.FlushStatics();
        App.Player.level = 20;
        new GameObject("LevelManager").AddComponent<LevelManager>().levels = levels;
        // The overlay and the spin controls are the objects AssertSwitched reads to see that a
        // switch has begun.
        new GameObject("SlotsEngine").AddComponent<SlotsEngine>().overlay = new GameObject("Overlay");
        new GameObject("GameControlUI").AddComponent<GameControlUI>().spinControls = new GameObject("SpinControls");
        // The first frame loads the first level before the observer is added, so that load is
        // never counted.
        Host.RunFrame(0.1f);
        Seen seen = new Seen();
        NotificationCenter.DefaultCenter.AddObserver(seen, "OnLevelLoadingSoon");
        return seen;
    }

    // What the scene's serializer sets on a private serialized field.
    static void Serialized(object target, string field, object value) {
        // Sets a private instance field of the target's runtime type by reflection. With a wrong
        // name GetField returns null and the call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static UIAtlas Atlas(params string[] sprites) {
        UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
        // Each sprite gets a 40 by 20 outer rectangle, which later shows up as a 40 x 20 title
        // sprite scale.
        foreach (string sprite in sprites) atlas.spriteList.Add(new UIAtlas.Sprite { name = sprite, outer = new Rect(0, 0, 40, 20) });
        return atlas;
    }

    // A screen as its scene loads it: a child (under a holder) per widget or object field, unlock settings for this game.
    static T Screen<T>(bool useSprites = false) where T : MonoBehaviour {
        // The root stays inactive while its fields are filled, so the screen's own setup runs only
        // after they are all set.
        GameObject root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        T screen = root.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
            // Only GameObject and Component-derived fields are filled; all other fields keep their
            // defaults.
            if (f.FieldType != typeof(GameObject) && !f.FieldType.IsSubclassOf(typeof(Component))) continue;
            // Each child sits under a holder named after the field, so a test can reach a widget's
            // parent, as the subtitle check does.
            GameObject child = Child(Child(root, f.Name + "Holder"), f.Name);
            // A GameObject field gets the child itself. Any other field gets AddComponent called
            // through reflection, with the generic method closed over the field's type.
            f.SetValue(screen, f.FieldType == typeof(GameObject) ? child : typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(f.FieldType).Invoke(child, null));
        }
        // Screens that have a private gameSettings list get one TAR entry, with useSprites as the
        // caller asks.
        if (typeof(T).GetField("gameSettings", BindingFlags.Instance | BindingFlags.NonPublic) != null) {
            Serialized(screen, "gameSettings", new List<GameMachineUnlockSettings> { new GameMachineUnlockSettings { gameName = GlobalGameNames.GameNames.TAR, useSprites = useSprites } });
        }
        root.SetActive(true);
        return screen;
    }

    static void AssertSwitched(LevelDefinition level, Seen seen) {
        // A switch has started when the overlay is shown, the spin controls are hidden and exactly
        // one loading notification has arrived.
        Assert.True(SlotsEngine.Instance.overlay.activeSelf && !GameControlUI.Instance.spinControls.activeSelf && seen.loadingSoon == 1);
        // 1.6 s of frames for the level load to finish before the result is checked.
        Wait(1.6f);
        Assert.True(LevelManager.CurrentLevel == level && PlayerPrefs.GetString("last_level") == level.levelName);
        Assert.True(SlotsEngine.Instance.machine.type == level.machineType && !SlotsEngine.Instance.overlay.activeSelf);
        // Clears the count so the next switch is again expected to send exactly one.
        seen.loadingSoon = 0;
    }

    // Switches to a language whose table holds the given keys and values.
    static void Language(string name, params string[] pairs) {
        // The pairs alternate key and value. With an odd count, the last key reads past the end of
        // the array and throws.
        Localization.Language language = new Localization.Language { name = name };
        for (int i = 0; i < pairs.Length; i += 2) language.entries[pairs[i]] = pairs[i + 1];
        // The new language replaces every other table and becomes the current one.
        Localization.instance.languages = new[] { language };
        Localization.instance.currentLanguage = name;
    }

    static void Wait(float seconds) {
        // Runs 0.1 s frames until the summed time reaches the given seconds.
        for (float t = 0; t < seconds; t += 0.1f) Host.RunFrame(0.1f);
    }

    [Fact]
    public void LevelsFollowReleaseDatesExpiryEventsVersionAndThePlayersLevel() {
        Host.Reset();
        // The default reel sound set is registered, and the Past level must pick up this same
        // object.
        MachineSoundSet sounds = ScriptableObject.CreateInstance<MachineSoundSet>();
        Resources.Register("ReelSoundSet_Default", sounds);
        // Release dates are relative to now: Past 30 days ago, Near in 3, Far in 30, Recent 2 days
        // ago. Expired has release "0" and expired yesterday, Bad has an unparsable release, and
        // Party has no date but is marked as a game event.
        LevelDefinition past = Level("Past", Day(-30)), near = Level("Near", Day(3)), far = Level("Far", Day(30));
        LevelDefinition recent = Level("Recent", Day(-2)), expired = Level("Expired", "0", Day(-1)), bad = Level("Bad", "someday"), party = Level("Party");
        party.isGameEvent = true;
        Core(past, near, far, recent, expired, bad, party);

        Assert.Same(sounds, past.soundSet);
        Assert.True(past.enabled && past.IsAvailableRightNow && !past.IsStillLocked);
        // Near, three days out, is enabled but shown as coming soon instead of available.
        Assert.True(near.enabled && !near.IsAvailableRightNow && LevelManager.isMachineComingsoon(near));
        // Far, thirty days out, is not even enabled, and Expired is unavailable.
        Assert.False(far.enabled || far.IsAvailableRightNow || expired.IsAvailableRightNow);
        // Recent is available but still locked, even though the player is above its unlock level.
        Assert.True(recent.IsAvailableRightNow && recent.IsStillLocked);
        Assert.True(bad.IsAvailableRightNow && !bad.isTimedRelease);
        // At level 5, below the unlock of 10, Past becomes unavailable and locked; the player then
        // goes back to 20.
        App.Player.level = 5;
        Assert.True(!past.IsAvailableRightNow && past.IsStillLocked);
        App.Player.level = 20;

        // A game-event level is available only while a scheduled event covers now. There is none
        // at first, then one runs from an hour ago to an hour ahead.
        GameEventsManager events = new GameObject("GameEvents").AddComponent<GameEventsManager>();
        Assert.False(party.IsAvailableRightNow);
        events.events.Add(new GameEventsManager.ScheduledEvent { start = DateTimeCheat.UtcNow.AddHours(-1), end = DateTimeCheat.UtcNow.AddHours(1) });
        Assert.True(party.IsAvailableRightNow);

        // Past now needs client version 21 while the client reports 1.20.3, and the clock moves 5
        // days ahead, past Near's release in 3.
        past.minimumClientVersion = 21;
        DeviceIdPlugin.clientVersion = "1.20.3";
        DateTimeCheat.Days = 5;
        try {
            Assert.True(near.IsAvailableRightNow && !LevelManager.isMachineComingsoon(near));
            // A client below the minimum hides Past entirely: it is neither available nor shown as
            // locked.
            Assert.False(past.IsAvailableRightNow || past.IsStillLocked);
            // 1.21.0 meets the minimum of 21, where 1.20.3 did not.
            DeviceIdPlugin.clientVersion = "1.21.0";
            Assert.True(past.IsAvailableRightNow);
        } finally {
            // The clock shift and the client version are static, so they are reset even when an
            // assertion fails.
            DateTimeCheat.Days = 0;
            DeviceIdPlugin.clientVersion = null;
        }
    }

    [Fact]
    public void EachSwitchingScreenLoadsItsMachine() {
        LevelDefinition one = Level("ReelsOne"), soon = Level("Soon", Day(3)), buffalo = Level("ThunderBuffalo"), next = Level("Birthday");
        // ReelsOne's 300 x 150 logo later sets the unlock window's texture scale, and
        // ThunderBuffalo's machine type lets AssertSwitched recognise that machine.
        one.gameLogo = new Texture2D(300, 150);
        buffalo.machineType = SlotMachine.MachineType.ThunderBuffalo;
        Seen seen = Core(one, soon, buffalo, next);
        // Once auto-spin has started, the first click leaves the engine out of auto-spin and sends
        // no loading notification.
        NotificationCenter.DefaultCenter.PostNotification(null, "OnAutoSpinStart");
        InGameLoadLevel button = Screen<InGameLoadLevel>();
        UICamera.Notify(button.gameObject, "OnClick", null);
        Assert.False(SlotsEngine.Instance.HasState(SlotsEngine.State.AUTOSPIN) || seen.loadingSoon > 0);
        // The title sprite and the button's logos share an atlas that holds only
        // ThunderBuffalo_title, whose 40 x 20 size becomes the title's scale.
        button.titleSprite.atlas = button.gameLogosAtlas = Atlas("ThunderBuffalo_title");
        // A coming-soon level hides the title sprite.
        button.SetLevel("Soon");
        Assert.False(button.titleSprite.gameObject.activeSelf);
        button.SetLevel("ThunderBuffalo");
        Assert.Equal("ThunderBuffalo", button.decal.spriteName);
        Assert.Equal(new Vector3(40, 20, 1), button.titleSprite.transform.localScale);
        // With auto-spin off, a click now switches to ThunderBuffalo.
        UICamera.Notify(button.gameObject, "OnClick", null);
        AssertSwitched(buffalo, seen);

        // An English table for the date-lock message, so the label reads "Back on", the release
        // date and "!".
        Language("en", "come_back_on", "Back on", "to_play_exclamation", "!");
        NewMachineUnlockedWindow unlocked = Screen<NewMachineUnlockedWindow>();
        unlocked.SetGame("Soon");
        Assert.Equal("Back on " + soon.releaseDate + " !", unlocked.dateLockLabel.text);
        Assert.False(unlocked.playNowButton.activeSelf);
        // An available level shows the play button, hides the date lock and the subtitle's holder,
        // and sizes the texture to the 300 x 150 logo.
        unlocked.SetGame("ReelsOne");
        Assert.True(unlocked.playNowButton.activeSelf && !unlocked.dateLockLabel.gameObject.activeSelf && !unlocked.subtitleLabel.transform.parent.gameObject.activeSelf);
        Assert.Equal(new Vector3(300, 150, 1), unlocked.gameTexture.transform.localScale);
        UICamera.Notify(unlocked.playNowButton, "OnClick", null);
        AssertSwitched(one, seen);

        // A theme registered at TAR's theme path; its empty atlas must become the next machine's
        // sprite atlas.
        GameColorTheme theme = ScriptableObject.CreateInstance<GameColorTheme>();
        theme.gameLogos = Atlas();
        Resources.Register("game/TAR/ColorTheme_TAR", theme);
        Language("ja", "ThunderBuffalo", "Buffalo JA", "level_upper", "LV {0}");
        MachineUnlockedShowNextWindow showNext = Screen<MachineUnlockedShowNextWindow>(true);
        // ThunderBuffalo is the unlocked machine and Birthday the next one, which unlocks at 10.
        // The sprites therefore read ThunderBuffalo and Birthday_title, and the level label reads
        // "LV 10".
        showNext.SetGame("ThunderBuffalo", "Birthday");
        Assert.Same(theme.gameLogos, showNext.nextMachineSprite.atlas);
        Assert.Equal("ThunderBuffalo Birthday_title LV 10", showNext.machineSprite.spriteName + " " + showNext.nextMachineTitleSprite.spriteName + " " + showNext.nextMachineLevelLabel.text);
        // The subtitle shows the machine's Japanese name and gets a typewriter effect.
        Assert.True(showNext.subtitleLabel.text == "Buffalo JA" && showNext.subtitleLabel.GetComponent<TypewriterEffect>() != null);
        // Once the unlock animation reports that it has finished, both next-machine groups show.
        showNext.gameObject.SendMessage("onUnlockedAniFinished");
        Assert.True(showNext.nextMachineGroup.activeSelf && showNext.nextMachineAvailGroup.activeSelf);
        UICamera.Notify(showNext.playNowButton, "OnClick", null);
        AssertSwitched(buffalo, seen);

        // Two stages, with the stage-1 logo registered under TAR's game logos path.
        StageHandler stages = new GameObject("Stages").AddComponent<StageHandler>();
        stages.stages = new[] { new GameObject("Stage0"), new GameObject("Stage1") };
        Texture logo = new Texture2D(64, 64);
        Resources.Register("atlas/TAR/GameLogos/stage1", logo);
        NextStageButton stageButton = Screen<NextStageButton>();
        // A button set up for stage 1 shows that logo and, when clicked, activates stage 1 and
        // deactivates stage 0.
        stageButton.SetupButton(1);
        Assert.Same(logo, stageButton.icon.mainTexture);
        UICamera.Notify(stageButton.gameObject, "OnClick", null);
        Assert.True(stages.stages[1].activeSelf && !stages.stages[0].activeSelf);
    }

    [Fact]
    public void TheEventScreensShowTheEventAndTakeTheChoice() {
        LevelDefinition buffalo = Level("ThunderBuffalo");
        Core(Level("ReelsOne"), buffalo);
        Language("en", "choose_a_machine", "Pick for {0} spins");
        // The engine runs a birthday machine, whose featureSet records the party choice.
        BirthdaySlotMachine birthday = new BirthdaySlotMachine();
        SlotsEngine.Instance.machine = birthday;
        BirthdayPartyChoiceSelection party = Screen<BirthdayPartyChoiceSelection>();
        party.choiceButtons = new List<GameObject> { Child(party.gameObject, "A"), Child(party.gameObject, "B") };
        Host.RunFrame(0.1f);
        // Picking the second button sets featureSet to its index, 1, and closes the screen.
        UICamera.Notify(party.choiceButtons[1], "OnClick", null);
        Assert.True(birthday.featureSet == 1 && !party.gameObject.activeSelf);
        party.Show();
        // A random pick leaves chosenIndex at -1 and featureSet unchanged at 1, and still closes
        // the screen.
        UICamera.Notify(party.randomPick.gameObject, "OnClick", null);
        Assert.True(party.chosenIndex == -1 && birthday.featureSet == 1 && !party.gameObject.activeSelf);

        MachineStateManager machines = new GameObject("MachineStateManager").AddComponent<MachineStateManager>();
        // Machine launching is disallowed, and the extra-bonus-spins special gets an end one day
        // ahead, stored as ticks.
        machines.AllowMachineLaunching(false);
        PlayerPrefs.SetString("special_end_" + SpecialsManager.extra_bonus_spins, DateTimeCheat.UtcNow.AddDays(1).Ticks.ToString());
        // The label wraps the count of 5 spins in colour markup around the localized format.
        Assert.Equal("[ffffff]Pick for [-]5[ffffff] spins[-]", Screen<BonusSpinsChooseMachine>().chooseAMachine.text);
        // Clicking an unlocked machine still loads ThunderBuffalo within 0.2 s.
        machines.HandleUnlockedMachineClicked("ThunderBuffalo");
        Wait(0.2f);
        Assert.Same(buffalo, LevelManager.CurrentLevel);

        // The top reward targets 20,000 and the score is 5,000, so the slider should move to 5,000
        // / 20,000 = 0.25.
        SlotsEngine.Instance.currentGameEvent = new GameEvent {
            rewards = { new GameEvent.Reward { name = "Gold", softCurrencyTarget = 1000 }, new GameEvent.Reward { name = "Diamond", softCurrencyTarget = 20000 } },
            score = 5000, hardCurrencyAmount = 3, spinCurrency = 4, currencyExchange = 2, lastWinPoints = 1500
        };
        CasinoRoyaleUIManager royale = Screen<CasinoRoyaleUIManager>();
        UISlider slider = royale.GetComponentInChildren<UISlider>();
        // The slider starts at 0, and the tooltip starts hidden with its tween events sent to the
        // screen.
        slider.sliderValue = 0f;
        TweenScale tooltip = royale.GetComponentInChildren<TweenScale>();
        tooltip.eventReceiver = royale.gameObject;
        tooltip.gameObject.SetActive(false);
        Host.RunFrame(0.1f);
        royale.UpdateLabel();
        // Every label's text in child order: score, top target, hard currency, exchange as spins,
        // cost, spin currency and last win.
        Assert.Equal("SCORE: 5,000|TARGET: 20,000|3|+2 SPINS|COST:  1|4\nSPINS|WIN: 1,500", string.Join("|", Array.ConvertAll(royale.gameObject.GetComponentsInChildren<UILabel>(), l => l.text)));
        // The icon follows the top reward, Diamond.
        Assert.Equal("icon_diamond_ingame", royale.GetComponentInChildren<UISprite>().spriteName);
        Wait(6f);
        // After 6 s the slider has moved from 0 to within a thousandth of 0.25.
        Assert.InRange(slider.sliderValue, 0.249f, 0.25f);

        // The tooltip is fully open 2 s after the notification, partway through shrinking 4.5 s
        // later, and hidden after another 1.5 s.
        NotificationCenter.DefaultCenter.PostNotification(null, "ShowEventTooltip");
        Wait(2f);
        Assert.True(tooltip.gameObject.activeSelf && tooltip.transform.localScale.y == 1f);
        Wait(4.5f);
        Assert.InRange(tooltip.transform.localScale.y, 0.01f, 0.99f);
        Wait(1.5f);
        Assert.False(tooltip.gameObject.activeSelf);

        UIAtlas eventAtlas = Atlas();
        // The event type's atlas loads from the shared events path and becomes the reference
        // atlas's replacement.
        Resources.Register("prefabs/SharedEventsAtlases/Event_WinningsTarget_Atlas", eventAtlas.gameObject);
        Screen<EventsAtlasLoader>().ChangeAtlas(GameEvent.Type.WinningsTarget);
        Assert.Same(eventAtlas, EventsAtlasLoader.Instance.referenceAtlas.replacement);
    }

    [Fact]
    public void ThemesAndResourcesAreLoadedForTheRunningGame() {
        Core(Level("ReelsOne"));
        GameColorTheme tar = ScriptableObject.CreateInstance<GameColorTheme>(), oz = ScriptableObject.CreateInstance<GameColorTheme>();
        // Oz's black important-button colour tells the two themes apart.
        oz.buttonImportant = Color.black;
        Resources.Register("game/TAR/ColorTheme_TAR", tar);
        Resources.Register("game/KINGOFOZ/ColorTheme_KINGOFOZ", oz);
        GameObject title = new GameObject("Title");
        title.SetActive(false);
        UILabel label = title.AddComponent<UILabel>();
        title.AddComponent<UILocalize>();
        UILocalizeBasedOnGame perGame = title.AddComponent<UILocalizeBasedOnGame>();
        // Keys, default texts and parameters separated by '|' are indexed in step with GameNames.
        perGame.GameNames = new[] { GlobalGameNames.GameNames.TAR, GlobalGameNames.GameNames.KINGOFOZ };
        perGame.keys = new[] { "tar_title", "oz_title" };
        perGame.defaultText = new[] { "", "To {0} and {1}" };
        perGame.keyParams = new[] { "", "Oz|Kansas" };
        try {
            Assert.Same(tar, GameColorTheme.currentGameColorTheme);
            // The current theme is cached: registering Oz's theme at TAR's path changes nothing
            // until FlushStatics.
            Resources.Register("game/TAR/ColorTheme_TAR", oz);
            Assert.Same(tar, GameColorTheme.currentGameColorTheme);
            // Switching the game and flushing loads KINGOFOZ's theme.
            App.Config.gameName = App.Config.gamePathName = "KINGOFOZ";
            GameColorTheme.FlushStatics();
            Assert.Same(oz, GameColorTheme.currentGameColorTheme);
            Assert.Equal(Color.black, oz.GetColor(GameColorTheme.GameColorThemeSettings.ButtonImportant));

            // Under KINGOFOZ the title uses the default text, with {0} and {1} filled from
            // "Oz|Kansas".
            title.SetActive(true);
            Assert.Equal("To Oz and Kansas", label.text);
            // A German entry with the parameters swapped is applied to the label that is already
            // shown.
            Language("de", "oz_title", "{1} nach {0}");
            Assert.Equal("Kansas nach Oz", label.text);
        } finally {
            // TAR is restored and the cache flushed even when an assertion fails.
            App.Config.gameName = App.Config.gamePathName = "TAR";
            GameColorTheme.FlushStatics();
        }

        MachineTypeDefinition buffalo = ScriptableObject.CreateInstance<MachineTypeDefinition>();
        buffalo.name = "ThunderBuffalo";
        Resources.Register("prefabs/MachineTypeDefinitions/ThunderBuffalo", buffalo);
        // The machine type definition is found by the running machine's type: none for the
        // starting machine, and ThunderBuffalo's once the type changes.
        Assert.Null(MachineTypeDefinition.Current);
        SlotsEngine.Instance.machine.type = SlotMachine.MachineType.ThunderBuffalo;
        Assert.Same(buffalo, MachineTypeDefinition.Current);

        // Destroying the current currency theme makes the next read load TAR's registered one, as
        // the assertion after it checks.
        UnityEngine.Object.DestroyImmediate(App.StoreConfig.CurrencyTheme);
        GameCurrencyTheme currency = ScriptableObject.CreateInstance<GameCurrencyTheme>();
        currency.mainCurrencyType = StoreCurrencySprites.Chips;
        Texture2D[] stacks = { new Texture2D(1, 1), new Texture2D(2, 2) };
        Serialized(currency, "currencyTextures", stacks);
        Resources.Register("game/TAR/CurrencyTheme_TAR", currency);
        Assert.Same(currency, App.StoreConfig.CurrencyTheme);
        // Count 9 gives the second of the two textures and count 0 the first.
        Assert.True(currency.GetCurrencyTexture(9) == stacks[1] && currency.GetCurrencyTexture(0) == stacks[0]);
        Assert.Equal("_chips sprite_store_credits_3_something", currency.GetCurrencySpriteSuffix() + " " + currency.GetCurrencySpriteName(3));
    }
}
