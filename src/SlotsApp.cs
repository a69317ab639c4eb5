/*
 * Holds the game's static data and resolves which game is running. Data parses the built-in
 * tournament JSON once, when the class is first used, into one dictionary per tournament.
 * GetUmbrellaGame turns the configured name into the enum.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public static class SlotsApp {

    public class GameData {
        public List<Dictionary<string, object>> tournaments;
    }

    // The lobby's tournaments (name, fee, machine icon, order; "free" when entry costs nothing), as shipped.
    private const string SHIPPED_TOURNAMENTS = "[" +
        "{\"name\":\"Fire Queen Tournament\",\"fee\":1000,\"icon\":\"Cleopatra\",\"order\":0,\"free\":true}," +
        "{\"name\":\"Jupiter Five Tournament\",\"fee\":5000,\"icon\":\"WizardOfOz\",\"order\":1}," +
        "{\"name\":\"Red Admiral Tournament\",\"fee\":25000,\"icon\":\"HotCash\",\"order\":2}]";

    public static GameData Data = new GameData {
        tournaments = (Json.Deserialize(SHIPPED_TOURNAMENTS) as List<object>).ConvertAll(entry => (Dictionary<string, object>)entry)
    };

    public static GlobalGameNames.GameNames getGame() {
        return GlobalGameNames.currentGame;
    }

    public static UmbrellaGames.GameNames GetUmbrellaGame() {
        // Enum.Parse throws when the configured name matches no member.
        return (UmbrellaGames.GameNames)Enum.Parse(typeof(UmbrellaGames.GameNames), App.Config.umbrellaGameName);
    }
}
