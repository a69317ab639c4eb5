using System;
using System.Collections.Generic;

public static class SlotsApp {

    public class GameData {
        public List<Dictionary<string, object>> tournaments;
    }

    // The game data the server sent; null until it has.
    public static GameData Data;

    public static GlobalGameNames.GameNames getGame() {
        return GlobalGameNames.currentGame;
    }

    public static UmbrellaGames.GameNames GetUmbrellaGame() {
        return (UmbrellaGames.GameNames)Enum.Parse(typeof(UmbrellaGames.GameNames), App.Config.umbrellaGameName);
    }
}
