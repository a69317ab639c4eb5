// The bet ladder and the credit settings. Each bet unlocks at a player level; the bets unlocked at
// the level Economy was last told are the ones offered.
public static class Economy {

    private static readonly decimal[] bets = { 1m, 2.5m, 5m, 10m, 25m, 50m, 100m, 250m, 500m, 1000m, 2500m, 5000m, 10000m };
    private static readonly int[] betUnlockLevels = { 1, 1, 1, 1, 1, 1, 1, 10, 20, 35, 50, 75, 100 };

    // Levels that bring a secret bonus: every multiple of this.
    private const int SECRET_BONUS_EVERY = 25;

    public const long initialCredits = 50000;

    // Share added to every purchase by the idol bonus (0 while the player has none).
    public static float idolPurchaseBonus = 0f;

    private static int level;

    public static void setLevel(int playerLevel) {
        level = playerLevel;
    }

    public static void recalcPercentageBets() {
        setLevel(App.Player.level);
    }

    public static decimal getBet(int index) {
        return bets[index];
    }

    public static int getBetCount() {
        if (level == 0) {
            recalcPercentageBets();
        }
        int count = 0;
        while (count < bets.Length && betUnlockLevels[count] <= level) {
            count++;
        }
        return count;
    }

    public static bool HasSecretBonusAtLevel(int playerLevel) {
        return playerLevel > 0 && playerLevel % SECRET_BONUS_EVERY == 0;
    }
}
