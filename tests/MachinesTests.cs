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
}
