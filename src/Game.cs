using System.Collections.Generic;
using UnityEngine;

public static class Game {

    public enum GameScenes {
        mainMenu,
        game
    }

    // Whoever loads a scene sets it.
    public static GameScenes currentScene = GameScenes.mainMenu;

    public static string numberFormatInt = "#,##0";
    public static bool useMetricDisplay = false;
    public static int numberOfBonusSpins = 5;

    // Prize per tournament rank (index 0 = first place) as a multiple of the fee. A 100-player
    // pool pays 90 fees: ranks 1, 2, 3-4, 5-10 and 11-50 take 25, 15, 2 x 7.5, 6 x 2.5 and 40 x 0.5.
    public static List<decimal> tournamentPayoutMults = new List<decimal> { 25m, 15m, 7.5m, 7.5m, 2.5m, 2.5m, 2.5m, 2.5m, 2.5m, 2.5m, 0.5m };

    // Experience per tournament rank as a multiple of the fee.
    public static List<decimal> tournamentExpMults = new List<decimal> { 10m, 8m, 6m, 6m, 4m, 4m, 4m, 4m, 4m, 4m, 2m };

    // The average of the bets unlocked for the player.
    public static decimal GetAverageBet() {
        int count = Economy.getBetCount();
        decimal total = 0;
        for (int i = 0; i < count; i++) {
            total += Economy.getBet(i);
        }
        return count > 0 ? total / count : 0;
    }

    // The double-up card game: the player guesses a colour (pays 2x) or a suit (pays 4x) of the
    // next card; a wrong guess loses the amount.
    public static class DubZilch {
        public const int SPADE = 1;
        public const int HEART = 2;
        public const int CLUB = 4;
        public const int DIAMOND = 8;
        public const int BLACK = SPADE | CLUB;
        public const int RED = HEART | DIAMOND;

        // The amount at stake.
        public static decimal last_awarded_amount;

        // Suit of the last card drawn.
        public static int cardDrawn;

        private static bool cheat;

        // Debug: while on, every draw matches the guess.
        public static void CheatToggle() {
            cheat = !cheat;
        }

        public static void draw(int guess) {
            cardDrawn = cheat ? guess & -guess : 1 << Random.Range(0, 4);
            if ((guess & cardDrawn) != 0) {
                last_awarded_amount *= (guess == BLACK || guess == RED) ? 2 : 4;
            }
            else {
                last_awarded_amount = 0;
            }
        }
    }
}
