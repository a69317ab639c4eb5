using System;
using System.Collections.Generic;

public static class SlotsApp {

    public class GameData {
        public List<Dictionary<string, object>> tournaments;
    }

    /// <summary>
    /// The game data the server sent; null until it has.
    /// </summary>
    public static GameData Data;

    public static GlobalGameNames.GameNames getGame() {
        return GlobalGameNames.currentGame;
    }

    /// <summary>
    /// Which game of the umbrella build this is (App.Config.umbrellaGameName).
    /// </summary>
    public static UmbrellaGames.GameNames GetUmbrellaGame() {
        return (UmbrellaGames.GameNames)Enum.Parse(typeof(UmbrellaGames.GameNames), App.Config.umbrellaGameName);
    }
}
