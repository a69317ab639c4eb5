/*
 * Lists the game names and finds the current one by parsing the configured game name on every
 * access. Enum.Parse is case-sensitive and throws when the name matches no member.
 */
using System;

public static class GlobalGameNames {
    public enum GameNames {
        SPIN_WHEEL,
        TAR,
        KINGOFATHENS,
        KINGOFOZ,
        KINGOFCOMPTON,
        KINGOFVIKING,
        KINGOFTOMB,
        KINGOFAMER,
        KINGOFVEGAS,
        KINGOFTHECROWN,
        KINGOFNASHV,
        UMBEDWB
    }

    public static GameNames currentGame {
        get {
            return (GameNames)Enum.Parse(typeof(GameNames), App.Config.gameName);
        }
    }
}
