using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class TournamentTests : IDisposable {
    static readonly SlotsApp.GameData shipped = SlotsApp.Data;

    public void Dispose() {
        App.Config.gameName = "TAR";
        App.Config.serverUrl = null;
        SlotsApp.Data = shipped;
        TournamentPanel.lastPlayedTournament = string.Empty;
        DefaultHandler<TimedSalesHandler>.Instance.QAHACK_resetAllLTO();
    }

    // The lobby's machines and the tournament manager, for a built-in game, run until its tournaments exist.
    static BYOCTournamentManager NewManager(string game, string machine) {
        Host.Reset();
        App.Config.gameName = game;
        BYOCTournamentManager.tourneyBoost = 0;
        LocalNotificationsPlugin.posted.Clear();
        LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
        level.levelName = machine;
        new GameObject("LevelManager").AddComponent<LevelManager>().levels = new[] { level };
        new GameObject("MachineStateManager").AddComponent<MachineStateManager>();
        BYOCTournamentManager manager = new GameObject("BYOCTournamentManager").AddComponent<BYOCTournamentManager>();
        for (int i = 0; i < 4; i++)
            Host.RunFrame(1f);
        return manager;
    }

    static List<string> Names(List<BYOCTournament> tourneys) {
        return tourneys.ConvertAll(t => t.name);
    }

    [Fact]
    public void BuiltInTournamentsRunRecordRoundsSaveReloadAndRemind() {
        BYOCTournamentManager oz = NewManager("KINGOFOZ", "WizardOfOz");
        Assert.Equal(new List<string> { "Fire Queen Tournament", "Three Wishes Tournament", "Golden Goose Tournament" }, Names(oz.getTournamentList()));

        BYOCTournamentManager manager = NewManager("KINGOFTOMB", "EyeOfRa");
        Assert.Equal(new List<string> { "Sacred Tombs Tournament", "Throne of Kings Tournament", "Gods Contest Tournament" }, Names(manager.getTournamentList()));
        BYOCTournament tourney = manager.getTournamentForMachine("EyeOfRa");
        for (int minute = 0; minute < 3; minute++) {
            manager.playRound(1000m, 4000m);
            for (int i = 0; i < 60; i++)
                Host.RunFrame(1f);
        }
        Assert.Equal(12000m, tourney.playerScore);
        Assert.Equal(800m, tourney.prize);
        Assert.Equal(1, tourney.getPlayerPlace());
        Assert.Equal(200, tourney.getPlayerPayout());
        Assert.False(PlayerPrefs.HasKey("BYOCTournamentData"));

        manager.lastSaved = DateTime.Now.AddSeconds(-6);
        manager.playRound(1000m, 0m);
        string saved = PlayerPrefs.GetString("BYOCTournamentData");
        manager.playRound(1000m, 0m);
        Assert.Equal(saved, PlayerPrefs.GetString("BYOCTournamentData"));

        UnityEngine.Object.DestroyImmediate(manager.gameObject);
        BYOCTournamentManager reloaded = new GameObject("BYOCTournamentManager").AddComponent<BYOCTournamentManager>();
        NotificationCenter.DefaultCenter.PostNotification(this, "OnMachinesCreated");
        BYOCTournament restored = reloaded.getTournamentForMachine("EyeOfRa");
        Assert.Equal(new List<string> { "Sacred Tombs Tournament", "Throne of Kings Tournament", "Gods Contest Tournament" }, Names(reloaded.getTournamentList()));
        Assert.Equal(12000m, restored.playerScore);
        Assert.Equal(900m, restored.prize);
        Assert.Equal(tourney.timeEnd, restored.timeEnd);
        Assert.Equal("EyeOfRa", restored.lastMachinePlayed);

        reloaded.gameObject.SendMessage("OnApplicationPause", true, SendMessageOptions.RequireReceiver);
        LocalNotificationsPlugin.Notification reminder = Assert.Single(LocalNotificationsPlugin.posted);
        Assert.Equal("WAIT! You are 1st with 10 min left in the Tournament!", reminder.message);
        Assert.Equal("EyeOfRa", reminder.userInfo["scene"]);
    }

    [Fact]
    public void FinishedTournamentsAreKeptOnlyWithAPayoutAndAClockMovedBackStartsAfresh() {
        BYOCTournamentManager manager = NewManager("KINGOFTOMB", "EyeOfRa");
        List<BYOCTournament> list = manager.getTournamentList();
        BYOCTournament played = manager.getTournamentForMachine("EyeOfRa");
        manager.playRound(1000m, 5000m);
        played.timeEnd = DateTime.Now.AddSeconds(-1);
        BYOCTournament unplayed = list[1];
        unplayed.timeEnd = DateTime.Now.AddSeconds(-1);

        Host.RunFrame(1f);
        Assert.Equal(new List<BYOCTournament> { played }, manager.getFinishedTourneys());
        Assert.Equal(0, BYOCTournamentManager.tourneyBoost);
        Host.RunFrame(1f);
        Host.RunFrame(1f);
        Assert.DoesNotContain(unplayed, list);
        Assert.Equal(1, BYOCTournamentManager.tourneyBoost);
        Assert.Equal(3, list.Count);
        Assert.Equal(0m, manager.getTournamentForMachine("EyeOfRa").playerScore);

        int wins = App.Player.Properties.TournamentWins;
        int goal = ChallengeTracker.Instance.addChallenge(ChallengeType.PlaceInTournament, "GoalDone", 1, 3, string.Empty, true, true);
        manager.clearFinishedTourney(played);
        Assert.Empty(manager.getFinishedTourneys());
        Assert.Equal(wins + 1, App.Player.Properties.TournamentWins);
        Assert.True(ChallengeTracker.Instance.getChallenge(goal).isComplete());

        BYOCTournament before = list[0];
        list[0].lastTimestamp = DateTime.Now.AddHours(1);
        Host.RunFrame(1f);
        Assert.DoesNotContain(before, list);
        Assert.Single(list);
    }

    [Fact]
    public void ADefinitionFromTheServerReplacesTheBuiltInOnesAndIsCached() {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        Task.Run(() => {
            HttpListenerContext context = server.GetContext();
            byte[] body = Encoding.UTF8.GetBytes("{\"success\":true,\"tournaments\":[[\"Sacred Tombs Tournament\",600,0,[\"EyeOfRa\",\"MummysCurse\"],900,5,5,3,1,2,1,2,1]]}");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });
        App.Config.serverUrl = "http://127.0.0.1:" + port;
        BYOCTournamentManager manager = NewManager("KINGOFTOMB", "EyeOfRa");
        server.Stop();
        App.Config.serverUrl = null;
        BYOCTournament tourney = Assert.Single(manager.getTournamentList());
        Assert.Equal(new List<string> { "EyeOfRa", "MummysCurse" }, tourney.machineList);
        Assert.Equal(900m, tourney.prize);
        Assert.Contains("MummysCurse", PlayerPrefs.GetString("BYOCCachedDefs"));

        // With no server the cached definition stands: its 3 paid places share 900 as 3, 2 and 1 parts.
        UnityEngine.Object.DestroyImmediate(manager.gameObject);
        BYOCTournamentManager again = new GameObject("again").AddComponent<BYOCTournamentManager>();
        NotificationCenter.DefaultCenter.PostNotification(this, "OnMachinesCreated");
        Host.RunFrame(1f);
        BYOCTournament cached = Assert.Single(again.getTournamentList());
        again.playRound(0m, 100m);
        Assert.Equal(450, cached.getPlayerPayout());
    }
    static T Child<T>(GameObject parent, string name) where T : Component {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    static Dictionary<string, object> Entry(string name, long fee, string icon, int order, bool free) {
        Dictionary<string, object> entry = new Dictionary<string, object> { { "name", name }, { "fee", fee }, { "icon", icon }, { "order", (long)order } };
        if (free)
            entry["free"] = true;
        return entry;
    }

    // The lobby as a scene holds it: levels, a plate prefab, the detail window and the panel over a grid.
    static TournamentPanel NewLobby(out TournamentDetails details, out LevelDefinition hotCash) {
        Host.Reset();
        SlotsApp.Data = new SlotsApp.GameData { tournaments = new List<Dictionary<string, object>> {
            Entry("Fire Queen Tournament", 1000, "Cleopatra", 0, true), Entry("Red Admiral Tournament", 5000, "HotCash", 1, false) } };
        LevelDefinition cleopatra = ScriptableObject.CreateInstance<LevelDefinition>();
        cleopatra.levelName = "Cleopatra";
        hotCash = ScriptableObject.CreateInstance<LevelDefinition>();
        hotCash.levelName = "HotCash";
        new GameObject("LevelManager").AddComponent<LevelManager>().levels = new[] { cleopatra, hotCash };

        GameObject prefab = new GameObject("plate");
        TournamentPlate plate = prefab.AddComponent<TournamentPlate>();
        plate.tip = new GameObject("tip");
        plate.tip.transform.parent = prefab.transform;
        plate.tipLabel = Child<UILabel>(plate.tip, "tipLabel");
        plate.iconTexture = Child<UITexture>(prefab, "icon");
        plate.buyInLabel = Child<UILabel>(prefab, "buyIn");
        plate.totalPrizeLabel = Child<UILabel>(prefab, "totalPrize");
        plate.playersLabel = Child<UILabel>(prefab, "players");
        plate.freeFirstTime = new GameObject("free");
        plate.freeFirstTime.transform.parent = prefab.transform;
        plate.buyInGroup = new GameObject("buyInGroup");
        plate.buyInGroup.transform.parent = prefab.transform;

        GameObject window = new GameObject("details");
        window.SetActive(false);
        details = window.AddComponent<TournamentDetails>();
        details.iconSprite = Child<UISprite>(window, "icon");
        details.nameLabel = Child<UILabel>(window, "name");
        details.playersLabel = Child<UILabel>(window, "players");
        details.buyInLabel = Child<UILabel>(window, "buyIn");
        details.prizeLabels = new[] { Child<UILabel>(window, "prize1"), Child<UILabel>(window, "prize2") };
        details.expLabels = new[] { Child<UILabel>(window, "exp1"), Child<UILabel>(window, "exp2") };
        details.freeGroup = new GameObject("freeGroup");
        details.buyInGroup = new GameObject("buyInGroup");

        GameObject panelObject = new GameObject("panel");
        panelObject.SetActive(false);
        TournamentPanel panel = panelObject.AddComponent<TournamentPanel>();
        panel.platePrefab = prefab;
        panel.grid = Child<UIGrid>(panelObject, "grid");
        panel.centerOnTarget = panel.grid.gameObject.AddComponent<UICenterOnTarget>();
        panel.detailWindow = details;
        panelObject.SetActive(true);
        return panel;
    }

    static TournamentPlate Plate(TournamentPanel panel, string name) {
        return panel.grid.transform.Find(name).GetComponent<TournamentPlate>();
    }

    [Fact]
    public void LobbyPlatesOpenTheDetailsWhenThePlayerCanPayElseShowATip() {
        TournamentPanel.lastPlayedTournament = "Red Admiral Tournament";
        TournamentPanel panel = NewLobby(out TournamentDetails details, out LevelDefinition hotCash);
        TournamentPlate paid = Plate(panel, "1_tournament");
        Assert.Equal("450,000", paid.totalPrizeLabel.text);
        Assert.Equal("5,000", paid.buyInLabel.text);
        Assert.True(Plate(panel, "0_tournament").freeFirstTime.activeSelf);
        Assert.False(paid.freeFirstTime.activeSelf);
        Host.RunFrame(0.6f);
        Assert.Equal(new Vector3(-200f, 0f, 0f), panel.grid.transform.position);

        App.Player.credits = 1000m;
        UICamera.Notify(paid.gameObject, "OnClick", null);
        Assert.False(details.gameObject.activeSelf);
        Assert.True(paid.tip.activeSelf);
        Assert.Equal("not_enough_credits_upper", paid.tipLabel.text);
        Host.RunFrame(1f);
        Host.RunFrame(1.1f);
        Assert.False(paid.tip.activeSelf);

        UICamera.Notify(Plate(panel, "0_tournament").gameObject, "OnClick", null);
        Assert.True(details.gameObject.activeSelf);
        Assert.Equal("Fire Queen Tournament", details.nameLabel.text);
        Assert.True(details.freeGroup.activeSelf);

        App.Player.credits = 100000m;
        hotCash.downloadOnly = true;
        UICamera.Notify(paid.gameObject, "OnClick", null);
        Assert.Equal("coming_soon", paid.tipLabel.text);
        Resources.Register("HotCash", hotCash);
        UICamera.Notify(paid.gameObject, "OnClick", null);
        Assert.Equal("Red Admiral Tournament", details.nameLabel.text);
        Assert.Equal("5,000", details.buyInLabel.text);
        Assert.Equal(new[] { "125,000", "75,000" }, Array.ConvertAll(details.prizeLabels, l => l.text));
        Assert.Equal(new[] { "50,000", "40,000" }, Array.ConvertAll(details.expLabels, l => l.text));
    }

    [Fact]
    public void TheSaleHalvesTheFeeAndTheSpecialsRaiseExperienceAndHalveTheBuyIn() {
        DefaultHandler<TimedSalesHandler>.Instance.GiveFreePerk(SaleType.TimedSale2_Tournament, 60, false);
        TournamentPanel panel = NewLobby(out TournamentDetails details, out LevelDefinition hotCash);
        TournamentPlate paid = Plate(panel, "1_tournament");
        Assert.Equal("225,000", paid.totalPrizeLabel.text);
        Assert.Equal("2,500", paid.buyInLabel.text);

        PlayerPrefs.SetString("special_end_" + SpecialsManager.double_xp_tournament, DateTime.UtcNow.AddHours(1).Ticks.ToString());
        PlayerPrefs.SetString("special_end_" + SpecialsManager.ten_xp_top_tournament, DateTime.UtcNow.AddHours(1).Ticks.ToString());
        PlayerPrefs.SetString("special_end_" + SpecialsManager.half_price_tournament, DateTime.UtcNow.AddHours(1).Ticks.ToString());
        SlotsApp.Data.tournaments.RemoveAt(0);
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        Host.RunFrame(0.1f);
        paid = Plate(panel, "1_tournament");
        Assert.Equal("1,250", paid.buyInLabel.text);
        App.Player.credits = 100000m;
        UICamera.Notify(paid.gameObject, "OnClick", null);
        Assert.Equal(new[] { "500,000", "400,000" }, Array.ConvertAll(details.expLabels, l => l.text));
    }

    [Fact]
    public void AResultsRowAndAStandingsRowShowThePlaceAndLeaveThroughTheManager() {
        Host.Reset();
        TournamentManager manager = new GameObject("TournamentManager").AddComponent<TournamentManager>();
        manager.winningsPanel = new GameObject("winnings");
        manager.tournamentModeUI = new GameObject("tournamentMode");
        manager.gameRoot = new GameObject("game");
        manager.menuRoot = new GameObject("menu");
        manager.menuRoot.SetActive(false);
        Game.currentScene = Game.GameScenes.game;

        GameObject row = new GameObject("win");
        TournamentWin win = row.AddComponent<TournamentWin>();
        win.ordinalLabel = Child<UILabel>(row, "ordinal").gameObject.AddComponent<Ordinal>();
        win.placeLabel = Child<UILabel>(row, "place");
        win.winningsLabel = Child<UILabel>(row, "winnings");
        win.expLabel = Child<UILabel>(row, "exp");
        win.icon = Child<UISprite>(row, "icon");
        win.SetInfo(12500m, 3, 12.5m);
        win.SetIcon("HotCash");
        Assert.Equal("rd", win.ordinalLabel.GetComponent<UILabel>().text);
        Assert.Equal("3", win.placeLabel.text);
        Assert.Equal("12,500", win.winningsLabel.text);
        Assert.Equal("12.5", win.expLabel.text);
        Assert.Equal("HotCash", win.icon.spriteName);
        Assert.Equal("11th", Ordinal.GetOrdinalFormat(11));
        Assert.Equal("22nd", Ordinal.GetOrdinalFormat(22));

        win.ExitTournament();
        Assert.False(manager.winningsPanel.activeSelf);
        Assert.False(manager.tournamentModeUI.activeSelf);
        Assert.False(manager.gameRoot.activeSelf);
        Assert.True(manager.menuRoot.activeSelf);
        Assert.Equal(Game.GameScenes.mainMenu, Game.currentScene);

        GameObject standing = new GameObject("holder");
        TournamentPlayerHolder holder = standing.AddComponent<TournamentPlayerHolder>();
        holder.scoreLabel = Child<UILabel>(standing, "score");
        holder.nameLabel = Child<UILabel>(standing, "name");
        holder.slotNumber = Child<UILabel>(standing, "slot");
        holder.glowTween = Child<TweenAlpha>(standing, "glow");
        holder.mainPlayerGlow = new GameObject("mainGlow");
        holder.SetSlot(3);
        holder.SetInfo(3, "1,200", new Color(1f, 0f, 0f, 1f));
        Assert.Equal("3", holder.slotNumber.text);
        Assert.Equal("P3:", holder.nameLabel.text);
        Assert.Equal("1,200", holder.scoreLabel.text);
        Assert.Equal(new Color(1f, 0f, 0f, 1f), holder.nameLabel.color);
        holder.SetInfo(0, "900", new Color(1f, 1f, 1f, 1f));
        Assert.Equal("ME:", holder.nameLabel.text);
        holder.PlayerGlowSetActive(false);
        Assert.False(holder.mainPlayerGlow.activeSelf);
        holder.PlayUpdateGlow();
        Assert.True(holder.glowTween.enabled);
    }
}
