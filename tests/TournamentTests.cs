/*
 * Exercises the tournament features by building Unity scenes in code, stepping them with
 * Host.RunFrame and checking the visible results. NewManager resets the host, registers one
 * machine through Level and adds a BYOCTournamentManager. Later checks read its tournaments
 * through Names or getTournamentForMachine. Static state such as App.Config, SlotsApp.Data and
 * BYOCTournamentManager.tourneyBoost is shared between tests. Dispose and NewManager put it back,
 * so each test starts from the same values.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static ScenePart;

public class TournamentTests : IDisposable {
    /// <summary>
    /// Captured once when the class loads, before any test replaces SlotsApp.Data, so Dispose can
    /// restore the data that the lobby test swaps out.
    /// </summary>
    static readonly SlotsApp.GameData shipped = SlotsApp.Data;

    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so these resets run
    /// after every test, including failed ones.
    /// </summary>
    public void Dispose() {
        App.Config.gameName = "TAR";
        App.Config.serverUrl = null;
        SlotsApp.Data = shipped;
    }

    // The lobby's machines and the manager of a built-in game, run until its three tournaments exist.
    internal static BYOCTournamentManager NewManager(string game, string machine) {
        Host.Reset();
        App.Config.gameName = game;
        // tourneyBoost is static and goes up when an unplayed tournament expires, so it has to be
        // zeroed or the boost check would see the previous test's count.
        BYOCTournamentManager.tourneyBoost = 0;
        Level(machine);
        new GameObject("MachineStateManager").AddComponent<MachineStateManager>();
        BYOCTournamentManager manager = new GameObject("BYOC").AddComponent<BYOCTournamentManager>();
        for (int i = 0; i < 4; i++)
            Host.RunFrame(1f);
        return manager;
    }

    static string Names(BYOCTournamentManager manager) {
        // Keeps only the first word of each tournament name, joined in list order, so the expected
        // strings check both which tournaments exist and their order.
        return string.Join(",", manager.getTournamentList().ConvertAll(t => t.name.Split(' ')[0]));
    }

    static LevelDefinition Level(string machine) {
        LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
        level.levelName = machine;
        // The new LevelManager lists only this level, so the lobby holds exactly one machine.
        new GameObject("LevelManager").AddComponent<LevelManager>().levels = new[] { level };
        return level;
    }

    [Fact]
    public void BuiltInTournamentsRecordRoundsSaveReloadAndRemind() {
        Assert.Equal("Fire,Three,Golden", Names(NewManager("KINGOFOZ", "WizardOfOz")));
        BYOCTournamentManager manager = NewManager("KINGOFTOMB", "EyeOfRa");
        Assert.Equal("Sacred,Throne,Gods", Names(manager));
        BYOCTournament tourney = manager.getTournamentForMachine("EyeOfRa");
        for (int minute = 0; minute < 3; minute++) {
            // Three rounds winning 4000 each give the expected score: 3 × 4000 = 12000.
            manager.playRound(1000m, 4000m);
            // Sixty one-second frames move the clock a minute between rounds.
            for (int i = 0; i < 60; i++)
                Host.RunFrame(1f);
        }
        Assert.Equal(12000m, tourney.playerScore);
        Assert.Equal(800m, tourney.prize);
        Assert.Equal(200, tourney.getPlayerPayout());
        // No save has happened yet, so the key is absent and the reload below has to depend on the
        // two rounds that follow.
        Assert.False(PlayerPrefs.HasKey("BYOCTournamentData"));

        // Backdating the last save by six seconds pushes it past the 5-second window, so the next
        // round is written.
        manager.lastSaved = DateTime.Now.AddSeconds(-6);
        manager.playRound(1000m, 0m);
        manager.playRound(1000m, 0m); // not saved: within 5 s of the last save

        // Destroying the manager and adding a fresh one leaves PlayerPrefs as the only carrier of
        // the state.
        UnityEngine.Object.DestroyImmediate(manager.gameObject);
        BYOCTournamentManager reloaded = new GameObject("BYOC").AddComponent<BYOCTournamentManager>();
        // The new manager is read right after this notification, with no frames run in between.
        NotificationCenter.DefaultCenter.PostNotification(this, "OnMachinesCreated");
        Assert.Equal("Sacred,Throne,Gods", Names(reloaded));
        BYOCTournament restored = reloaded.getTournamentForMachine("EyeOfRa");
        Assert.Equal(12000m, restored.playerScore);
        // The prize was 800 before the two extra rounds and 900 after reloading, so only the first
        // of those rounds' changes was stored.
        Assert.Equal(900m, restored.prize);

        LocalNotificationsPlugin.posted.Clear();
        // RequireReceiver makes Unity report an error if nothing on the object handles
        // OnApplicationPause, so a renamed handler would not pass silently.
        reloaded.gameObject.SendMessage("OnApplicationPause", true, SendMessageOptions.RequireReceiver);
        LocalNotificationsPlugin.Notification reminder = Assert.Single(LocalNotificationsPlugin.posted);
        Assert.Equal("WAIT! You are 1st with 10 min left in the Tournament!", reminder.message);
        Assert.Equal("EyeOfRa", reminder.userInfo["scene"]);
    }

    [Fact]
    public void FinishedTournamentsAreKeptOnlyWithAPayoutAndAClockMovedBackStartsAfresh() {
        BYOCTournamentManager manager = NewManager("KINGOFTOMB", "EyeOfRa");
        List<BYOCTournament> list = manager.getTournamentList();
        BYOCTournament played = list[0], unplayed = list[1];
        manager.playRound(1000m, 5000m);
        // Both tournaments are ended one second ago, but only the first has a score.
        played.timeEnd = unplayed.timeEnd = DateTime.Now.AddSeconds(-1);
        Host.RunFrame(1f);
        // The first frame moves only the played tournament to the finished list; the boost stays
        // 0.
        Assert.Equal(new[] { played }, manager.getFinishedTourneys());
        Assert.Equal(0, BYOCTournamentManager.tourneyBoost);
        // The second frame drops the unplayed tournament from the same list object, and the boost
        // rises to 1.
        Host.RunFrame(1f);
        Assert.DoesNotContain(unplayed, list);
        Assert.Equal(1, BYOCTournamentManager.tourneyBoost);
        Assert.Equal("Gods,Sacred,Throne", Names(manager));

        int wins = App.Player.Properties.TournamentWins;
        // A one-step PlaceInTournament challenge is registered so that clearing the finished
        // tournament can be seen to complete it.
        int goal = ChallengeTracker.Instance.addChallenge(ChallengeType.PlaceInTournament, "Done", 1, 3, string.Empty, true, true);
        // Clearing a finished tournament removes it, adds one tournament win and advances the
        // placement challenge.
        manager.clearFinishedTourney(played);
        Assert.Empty(manager.getFinishedTourneys());
        Assert.Equal(wins + 1, App.Player.Properties.TournamentWins);
        Assert.True(ChallengeTracker.Instance.getChallenge(goal).isComplete());

        // A stored timestamp an hour ahead of now looks like a clock set back, and the next frame
        // leaves only one tournament.
        list[0].lastTimestamp = DateTime.Now.AddHours(1);
        Host.RunFrame(1f);
        Assert.Equal("Sacred", Names(manager));
    }

    [Fact]
    public void ADefinitionFromTheServerReplacesTheBuiltInOnes() {
        // Binding to port 0 makes the OS pick a free port; the listener is then stopped so
        // HttpListener can use that port for the fake server.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        App.Config.serverUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener(); // the game server, on this machine
        server.Prefixes.Add(App.Config.serverUrl + "/");
        server.Start();
        // The task answers exactly one request with a single tournament definition, then closes
        // the response.
        Task.Run(() => {
            HttpListenerContext context = server.GetContext();
            byte[] body = Encoding.UTF8.GetBytes("{\"success\":true,\"tournaments\":[[\"Sacred Tombs\",600,0,[\"EyeOfRa\",\"MummysCurse\"],900,5,5,3,1,2,1,2,1]]}");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });
        BYOCTournamentManager manager = NewManager("KINGOFTOMB", "EyeOfRa");
        server.Stop();
        // Cleared straight after the manager is built, so later code in this test does not reach
        // the stopped server.
        App.Config.serverUrl = null;
        Assert.Equal("Sacred", Names(manager));
        // The server's definition is cached in PlayerPrefs; its second machine name shows up
        // there.
        Assert.Contains("MummysCurse", PlayerPrefs.GetString("BYOCCachedDefs"));
        manager.playRound(0m, 100m); // its 3 paid places share 900 as 3, 2 and 1 parts
        // First place receives 3 of 3 + 2 + 1 = 6 parts of 900, which is 450.
        Assert.Equal(450, manager.getTournamentForMachine("MummysCurse").getPlayerPayout());
    }

    [Fact]
    public void LobbyPlatesOpenTheDetailsWhenThePlayerCanPayElseShowATip() {
        Host.Reset();
        // Two lobby entries: the first is marked free with a 1000 fee, the second is paid with a
        // 5000 fee and uses the one registered machine as its icon.
        SlotsApp.Data = new SlotsApp.GameData { tournaments = new List<Dictionary<string, object>> {
            new Dictionary<string, object> { { "name", "Fire Queen" }, { "fee", 1000L }, { "icon", "Cleopatra" }, { "order", 0L }, { "free", true } },
            new Dictionary<string, object> { { "name", "Red Admiral" }, { "fee", 5000L }, { "icon", "HotCash" }, { "order", 1L } } } };
        LevelDefinition hotCash = Level("HotCash");

        GameObject prefab = new GameObject("plate");
        TournamentPlate plate = prefab.AddComponent<TournamentPlate>();
        plate.tipLabel = Child<UILabel>(prefab, "tip");
        plate.tip = plate.tipLabel.gameObject;
        plate.iconTexture = Child<UITexture>(prefab, "icon");
        // Both labels share one UILabel, so only the prize label is checked on its own.
        plate.buyInLabel = plate.playersLabel = Child<UILabel>(prefab, "buyIn");
        plate.totalPrizeLabel = Child<UILabel>(prefab, "prize");

        GameObject window = new GameObject("details");
        window.SetActive(false);
        TournamentDetails details = window.AddComponent<TournamentDetails>();
        details.iconSprite = Child<UISprite>(window, "icon");
        details.nameLabel = details.playersLabel = details.buyInLabel = Child<UILabel>(window, "name");
        details.prizeLabels = new[] { Child<UILabel>(window, "prize1") };
        details.expLabels = new[] { Child<UILabel>(window, "exp1") };

        GameObject panelObject = new GameObject("panel");
        panelObject.SetActive(false);
        TournamentPanel panel = panelObject.AddComponent<TournamentPanel>();
        panel.platePrefab = prefab;
        panel.grid = Child<UIGrid>(panelObject, "grid");
        panel.centerOnTarget = panel.grid.gameObject.AddComponent<UICenterOnTarget>();
        panel.detailWindow = details;
        // Naming the paid tournament as last played makes the panel center its grid on that plate
        // after one frame.
        TournamentPanel.lastPlayedTournament = "Red Admiral";
        panelObject.SetActive(true);
        Host.RunFrame(0.6f);
        Assert.Equal(new Vector3(-200f, 0f, 0f), panel.grid.transform.position);
        // Plates are named from the entry's order followed by "_tournament".
        TournamentPlate free = panel.grid.transform.Find("0_tournament").GetComponent<TournamentPlate>();
        TournamentPlate paid = panel.grid.transform.Find("1_tournament").GetComponent<TournamentPlate>();
        Assert.Equal("450,000", paid.totalPrizeLabel.text);

        App.Player.credits = 1000m;
        // 1000 credits is less than the 5000 fee, so the click shows the tip and leaves the
        // details window closed.
        UICamera.Notify(paid.gameObject, "OnClick", null);
        Assert.True(paid.tip.activeSelf && !window.activeSelf);
        Assert.Equal("not_enough_credits_upper", paid.tipLabel.text);
        // The tip hides itself once 2.1 seconds have passed.
        Host.RunFrame(2.1f);
        Assert.False(paid.tip.activeSelf);
        // The free plate shows "coming_soon" instead of "not_enough_credits_upper", even though
        // the player has 1000 credits.
        UICamera.Notify(free.gameObject, "OnClick", null);
        Assert.Equal("coming_soon", free.tipLabel.text);

        App.Player.credits = 100000m;
        // With enough credits, a download-only level that Resources cannot load still gives
        // "coming_soon"; registering it lets the next click open the details.
        hotCash.downloadOnly = true;
        UICamera.Notify(paid.gameObject, "OnClick", null);
        Assert.Equal("coming_soon", paid.tipLabel.text);
        Resources.Register("HotCash", hotCash);
        UICamera.Notify(paid.gameObject, "OnClick", null);
        Assert.True(window.activeSelf);
        Assert.Equal("125,000 50,000", details.prizeLabels[0].text + " " + details.expLabels[0].text);

        // A plate that shows its icon as a sprite has no texture to dim.
        paid.iconTexture = null;
        // This repeats the short-of-credits click with a null texture, to check the tip still
        // appears and hides.
        App.Player.credits = 1000m;
        UICamera.Notify(paid.gameObject, "OnClick", null);
        Assert.Equal("not_enough_credits_upper", paid.tipLabel.text);
        Host.RunFrame(2.1f);
        Assert.False(paid.tip.activeSelf);
    }

    [Fact]
    public void AResultsRowAndAStandingsRowShowThePlaceAndLeaveThroughTheManager() {
        Host.Reset();
        TournamentManager manager = new GameObject("TournamentManager").AddComponent<TournamentManager>();
        manager.winningsPanel = new GameObject("winnings");
        manager.menuRoot = new GameObject("menu");
        manager.menuRoot.SetActive(false);
        // Starting in the game scene lets the exit below show the switch to the main menu.
        Game.currentScene = Game.GameScenes.game;

        GameObject row = new GameObject("win");
        TournamentWin win = row.AddComponent<TournamentWin>();
        win.ordinalLabel = Child<UILabel>(row, "ordinal").gameObject.AddComponent<Ordinal>();
        win.placeLabel = Child<UILabel>(row, "place");
        win.winningsLabel = Child<UILabel>(row, "winnings");
        win.expLabel = Child<UILabel>(row, "exp");
        // Place 3 gives the ordinal suffix "rd"; the winnings are formatted with a group separator
        // and the experience is not.
        win.SetInfo(12500m, 3, 12.5m);
        Assert.Equal("rd", win.ordinalLabel.GetComponent<UILabel>().text);
        Assert.Equal("3 12,500 12.5", win.placeLabel.text + " " + win.winningsLabel.text + " " + win.expLabel.text);
        // The row exits through the TournamentManager in the scene: the winnings panel hides, the
        // menu shows and the scene becomes mainMenu.
        win.ExitTournament();
        Assert.False(manager.winningsPanel.activeSelf);
        Assert.True(manager.menuRoot.activeSelf);
        Assert.Equal(Game.GameScenes.mainMenu, Game.currentScene);

        GameObject standing = new GameObject("holder");
        TournamentPlayerHolder holder = standing.AddComponent<TournamentPlayerHolder>();
        holder.scoreLabel = Child<UILabel>(standing, "score");
        holder.nameLabel = Child<UILabel>(standing, "name");
        holder.slotNumber = Child<UILabel>(standing, "slot");
        holder.glowTween = Child<TweenAlpha>(standing, "glow");
        holder.SetSlot(3);
        // A nonzero slot is shown as "P" plus the number, and the colour argument tints the name
        // label.
        holder.SetInfo(3, "1,200", Color.green);
        Assert.Equal("3 P3: 1,200", holder.slotNumber.text + " " + holder.nameLabel.text + " " + holder.scoreLabel.text);
        Assert.Equal(Color.green, holder.nameLabel.color);
        // Slot 0 labels the player's own row "ME:".
        holder.SetInfo(0, "900", Color.white);
        Assert.Equal("ME:", holder.nameLabel.text);
        holder.PlayUpdateGlow();
        Assert.True(holder.glowTween.enabled);
    }
}
