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
}
