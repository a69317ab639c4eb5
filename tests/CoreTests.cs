/*
 * Tests the slot engine's bet ladder, the player's save and load through PlayerPrefs, and
 * notification delivery. Each test starts with Host.Reset, because the engine and the player live
 * in statics that every test shares.
 */
using UnityEngine;
using Xunit;

// The engine and the game keep their state in statics, as Unity does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CoreTests {

    /// <summary>
    /// Sets the player and the economy to the same level before the engine is added, so the bet
    /// ladder the engine builds matches that level.
    /// </summary>
    static SlotsEngine NewEngine(int level) {
        Host.Reset();
        App.Player.level = level;
        Economy.setLevel(level);
        return new GameObject("SlotsEngine").AddComponent<SlotsEngine>();
    }

    [Fact]
    public void BetsMoveAlongTheLadderThePlayersLevelUnlocks() {
        SlotsEngine engine = NewEngine(1);
        Assert.Equal(1m, engine.betLevelSelection);

        // 30 is not a rung, so the selection lands on 25. The play price of 2500 is a hundred
        // times the bet level.
        engine.SetBetLevel(30m);
        Assert.Equal(25m, engine.betLevelSelection);
        Assert.Equal(2500m, engine.machine.currentPlayPrice);

        // At level 1 the ladder tops out at 100, so an increment there changes nothing, and a
        // decrement from 1 stays at the bottom rung.
        engine.SetBetLevel(100m);
        engine.IncrementBet();
        Assert.Equal(100m, engine.betLevelSelection);

        engine.SetBetLevel(1m);
        engine.DecrementBet();
        Assert.Equal(1m, engine.betLevelSelection);

        // Economy level 10 opens a rung above 100, so the same increment from 100 now reaches 250.
        Economy.setLevel(10);
        engine.SetBetLevel(100m);
        engine.IncrementBet();
        Assert.Equal(250m, engine.betLevelSelection);
    }

    [Fact]
    public void ThePlayerIsSavedAndLoadedThroughPlayerPrefs() {
        Host.Reset();
        Player fresh = new Player();
        Assert.True(fresh.isNew);
        Assert.Equal(Economy.initialCredits, fresh.credits);

        fresh.credits = 1234.5m;
        fresh.level = 12;
        fresh.VipPoints = 600;
        fresh.PLAYER_STATS["spins"] = 7;
        fresh.SaveState();

        Player loaded = new Player();
        Assert.False(loaded.isNew);
        Assert.Equal(1234.5m, loaded.credits);
        Assert.Equal(12, loaded.level);
        Assert.Equal(600, loaded.VipPoints);
        Assert.Equal(7, loaded.PLAYER_STATS["spins"]);
    }

    [Fact]
    public void NotificationsReachActiveObserversByName() {
        SlotsEngine engine = NewEngine(1);

        NotificationCenter.DefaultCenter.PostNotification(this, "OnAutoSpinStart");
        Assert.True(engine.HasState(SlotsEngine.State.AUTOSPIN));

        engine.CancelAutoAndPending();
        Assert.False(engine.HasState(SlotsEngine.State.AUTOSPIN));

        // Once the engine's object is inactive, the same notification no longer reaches it, so
        // AUTOSPIN stays off.
        engine.gameObject.SetActive(false);
        NotificationCenter.DefaultCenter.PostNotification(this, "OnAutoSpinStart");
        Assert.False(engine.HasState(SlotsEngine.State.AUTOSPIN));
    }
}
