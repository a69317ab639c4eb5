using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

// A tournament definition, as a JSON array:
// [name, durationSeconds, order, [machines], startingPrize, minBots, maxBots, paidPlaces,
//  botMinBet, botMaxBet, botMinSpinsPerMinute, botMaxSpinsPerMinute, ..., [...], prizeCap].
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
    public decimal prizeCap;

    public void loadJSON(string json) {
        loadDefObject(Json.Deserialize(json) as IList);
    }

    public void loadDefObject(IList def) {
        name = (string)def[0];
        durationSeconds = Convert.ToInt32(def[1]);
        machineList.Clear();
        foreach (object machine in (IList)def[3])
            machineList.Add((string)machine);
        startingPrize = Convert.ToDecimal(def[4]);
        minBots = Convert.ToInt32(def[5]);
        maxBots = Convert.ToInt32(def[6]);
        paidPlaces = Convert.ToInt32(def[7]);
        botMinBet = Convert.ToInt32(def[8]);
        botMaxBet = Convert.ToInt32(def[9]);
        botMinSpinsPerMinute = Convert.ToInt32(def[10]);
        botMaxSpinsPerMinute = Convert.ToInt32(def[11]);
        prizeCap = def.Count > 14 ? Convert.ToDecimal(def[14]) : 0;
    }

    public BYOCTournament createTourney() {
        DateTime now = DateTime.Now;
        Random random = new Random();
        List<object> bots = new List<object>();
        int botCount = random.Next(minBots, maxBots + 1);
        for (int i = 0; i < botCount; i++) {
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
        data["bots"] = bots;
        return new BYOCTournament(data);
    }

    // A newer definition with the same name updates the machines and payout rules of a running tournament.
    public void updateTourney(BYOCTournament tourney) {
        if (tourney.name != name)
            return;
        tourney.machineList = new List<string>(machineList);
        tourney.paidPlaces = paidPlaces;
        tourney.prizeCap = prizeCap;
    }
}
