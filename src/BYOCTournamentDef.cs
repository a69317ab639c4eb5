using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

// A tournament definition, read from a JSON array (built in, or one entry of the server's list).
public class BYOCTournamentDef {
    public string name;
    public int durationSeconds;
    public List<string> machineList = new List<string>();
    public decimal startingPrize;
    public int minBots;
    public int maxBots;
    public int paidPlaces;
    public int botMinBet;
    public int botMaxBet;
    public int botMinSpinsPerMinute;
    public int botMaxSpinsPerMinute;
    public int topBots;
    public List<decimal> payoutTable = new List<decimal>();
    public decimal prizeCap;

    public void loadJSON(string json) {
        loadDefObject(Json.Deserialize(json) as IList);
    }

    public void loadDefObject(IList def) {
        name = (string)def[0];                                  // [0] the tournament's name
        durationSeconds = Convert.ToInt32(def[1]);              // [1] how long one tournament runs, in seconds
        // [2] its index among the game's tournaments: not read
        machineList.Clear();
        foreach (object machine in (IList)def[3])               // [3] the machines whose rounds count
            machineList.Add((string)machine);
        startingPrize = Convert.ToDecimal(def[4]);              // [4] the prize pool a tournament starts with
        minBots = Convert.ToInt32(def[5]);                      // [5] fewest bots playing against the player
        maxBots = Convert.ToInt32(def[6]);                      // [6] most bots
        paidPlaces = Convert.ToInt32(def[7]);                   // [7] places that win a share of the pool
        botMinBet = Convert.ToInt32(def[8]);                    // [8] a bot's lowest bet (bet units)
        botMaxBet = Convert.ToInt32(def[9]);                    // [9] a bot's highest bet
        botMinSpinsPerMinute = Convert.ToInt32(def[10]);        // [10] a bot's slowest pace, spins a minute
        botMaxSpinsPerMinute = Convert.ToInt32(def[11]);        // [11] a bot's fastest pace
        topBots = Convert.ToInt32(def[12]);                     // [12] bots playing the highest bet at the fastest pace
        payoutTable.Clear();
        if (def.Count > 13)
            foreach (object percent in (IList)def[13])          // [13] optional: percent of the pool per place, first place first
                payoutTable.Add(Convert.ToDecimal(percent));
        prizeCap = def.Count > 14 ? Convert.ToDecimal(def[14]) : 0; // [14] optional: the most the pool grows to
    }

    // A new tournament ending durationSeconds from now; each loss in a row since the last payout
    // (BYOCTournamentManager.tourneyBoost) takes one top bot away.
    public BYOCTournament createTourney() {
        DateTime now = DateTime.Now;
        Random random = new Random();
        List<object> bots = new List<object>();
        int botCount = random.Next(minBots, maxBots + 1);
        int strongBots = Math.Max(0, topBots - BYOCTournamentManager.tourneyBoost);
        for (int i = 0; i < botCount; i++) {
            if (i < strongBots)
                bots.Add(new List<object> { botMaxBet, botMaxSpinsPerMinute, "0" });
            else
                bots.Add(new List<object> { random.Next(botMinBet, botMaxBet + 1), random.Next(botMinSpinsPerMinute, botMaxSpinsPerMinute + 1), "0" });
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["name"] = name;
        data["machines"] = new List<object>(machineList);
        data["time_end"] = now.AddSeconds(durationSeconds).Ticks;
        data["time_last"] = now.Ticks;
        data["sim_time"] = now.Ticks;
        data["prize"] = startingPrize.ToString(CultureInfo.InvariantCulture);
        data["prize_cap"] = prizeCap.ToString(CultureInfo.InvariantCulture);
        data["player_score"] = "0";
        data["paid_places"] = paidPlaces;
        data["payout_table"] = payoutTable.ConvertAll(percent => (object)percent.ToString(CultureInfo.InvariantCulture));
        data["bots"] = bots;
        return new BYOCTournament(data);
    }

    // A newer definition of the same name updates the machines and payout rules of a running tournament.
    public void updateTourney(BYOCTournament tourney) {
        if (tourney.name != name)
            return;
        tourney.machineList = new List<string>(machineList);
        tourney.paidPlaces = paidPlaces;
        tourney.payoutTable = new List<decimal>(payoutTable);
        tourney.prizeCap = prizeCap;
    }
}
