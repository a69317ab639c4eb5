using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

// A running tournament: the player's score is what they win on its machines before timeEnd;
// bots play alongside at their own bet and pace, simulated as time passes.
public class BYOCTournament {
    private const decimal PRIZE_SHARE_OF_BETS = 0.1m;
    private static readonly Random random = new Random();

    private class Bot {
        public int bet;
        public int spinsPerMinute;
        public decimal score;
    }

    public string name;
    public List<string> machineList = new List<string>();
    public DateTime timeEnd;
    public DateTime lastTimestamp;
    public decimal prize;
    public decimal prizeCap;
    public decimal playerScore;
    public string lastMachinePlayed;
    public int paidPlaces;
    public List<decimal> payoutTable = new List<decimal>();

    // Prices the bots' spins.
    private static readonly SlotMachine machine = new SlotMachine();

    private DateTime simulatedUntil;
    private double pendingBotSeconds;
    private List<Bot> bots = new List<Bot>();

    public BYOCTournament(Dictionary<string, object> data) {
        name = (string)data["name"];
        foreach (object machine in (IList)data["machines"])
            machineList.Add((string)machine);
        timeEnd = new DateTime(Convert.ToInt64(data["time_end"]));
        lastTimestamp = new DateTime(Convert.ToInt64(data["time_last"]));
        simulatedUntil = new DateTime(Convert.ToInt64(data["sim_time"]));
        prize = decimal.Parse((string)data["prize"], CultureInfo.InvariantCulture);
        prizeCap = decimal.Parse((string)data["prize_cap"], CultureInfo.InvariantCulture);
        playerScore = decimal.Parse((string)data["player_score"], CultureInfo.InvariantCulture);
        lastMachinePlayed = data.ContainsKey("last_machine") ? (string)data["last_machine"] : null;
        paidPlaces = Convert.ToInt32(data["paid_places"]);
        foreach (object percent in (IList)data["payout_table"])
            payoutTable.Add(decimal.Parse((string)percent, CultureInfo.InvariantCulture));
        foreach (IList entry in (IList)data["bots"]) {
            Bot bot = new Bot();
            bot.bet = Convert.ToInt32(entry[0]);
            bot.spinsPerMinute = Convert.ToInt32(entry[1]);
            bot.score = decimal.Parse((string)entry[2], CultureInfo.InvariantCulture);
            bots.Add(bot);
        }
    }

    public Dictionary<string, object> serialize() {
        List<object> botData = new List<object>();
        foreach (Bot bot in bots)
            botData.Add(new List<object> { bot.bet, bot.spinsPerMinute, bot.score.ToString(CultureInfo.InvariantCulture) });

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["name"] = name;
        data["machines"] = new List<object>(machineList);
        data["time_end"] = timeEnd.Ticks;
        data["time_last"] = lastTimestamp.Ticks;
        data["sim_time"] = simulatedUntil.Ticks;
        data["prize"] = prize.ToString(CultureInfo.InvariantCulture);
        data["prize_cap"] = prizeCap.ToString(CultureInfo.InvariantCulture);
        data["player_score"] = playerScore.ToString(CultureInfo.InvariantCulture);
        data["last_machine"] = lastMachinePlayed;
        data["paid_places"] = paidPlaces;
        data["payout_table"] = payoutTable.ConvertAll(percent => (object)percent.ToString(CultureInfo.InvariantCulture));
        data["bots"] = botData;
        return data;
    }

    // The clock went back since the tournament was last updated.
    public bool detectTimeCheat() {
        return DateTime.Now < lastTimestamp;
    }

    // Advances the bots' clock by the real time since the last update, times scale / 60
    // (60 is real time), never past the end of the tournament.
    public void performTime(int scale) {
        DateTime now = DateTime.Now;
        double elapsed = Math.Max(0, (now - lastTimestamp).TotalSeconds);
        lastTimestamp = now;
        double remaining = Math.Max(0, (timeEnd - simulatedUntil).TotalSeconds);
        double advance = Math.Min(elapsed * scale / 60.0, remaining);
        simulatedUntil = simulatedUntil.AddSeconds(advance);
        pendingBotSeconds += advance;
    }

    // Each bot wins, on average, its spin price on every spin it played in the time just simulated.
    public void runBots() {
        foreach (Bot bot in bots) {
            double spins = pendingBotSeconds / 60.0 * bot.spinsPerMinute;
            bot.score += (decimal)(spins * random.NextDouble() * 2.0) * machine.PlayPriceForBetLevel(bot.bet);
        }
        pendingBotSeconds = 0;
    }

    public void incPrize(decimal spent) {
        prize += spent * PRIZE_SHARE_OF_BETS;
        if (prizeCap > 0)
            prize = Math.Min(prize, prizeCap);
        lastMachinePlayed = LevelManager.currentLevelName;
    }

    public int getPlayerPlace() {
        int place = 1;
        foreach (Bot bot in bots) {
            if (bot.score > playerScore)
                place++;
        }
        return place;
    }

    // A paid place takes its percent of the payout table, else the paid places share the prize,
    // 1st taking paidPlaces parts, 2nd one less, and so on.
    public int getPlayerPayout() {
        if (playerScore <= 0)
            return 0;
        int place = getPlayerPlace();
        if (place > paidPlaces)
            return 0;
        if (payoutTable.Count > 0)
            return place <= payoutTable.Count ? (int)Math.Floor(prize * payoutTable[place - 1] / 100) : 0;
        decimal parts = paidPlaces * (paidPlaces + 1) / 2;
        return (int)Math.Floor(prize * (paidPlaces - place + 1) / parts);
    }
}
