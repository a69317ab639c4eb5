// The current machine's progressive jackpot: it starts at the level's jackpotSeed, the jackpot at bet 1,
// and pays in proportion to the bet.
[System.Serializable]
public class ProgressiveJackpot {
    public int id;

    public ProgressiveJackpot(int id) {
        this.id = id;
    }

    public bool DataReady() {
        return LevelManager.CurrentLevel != null;
    }

    public decimal jackpotTotalForBetLevel(decimal bet) {
        return LevelManager.CurrentLevel.jackpotSeed * bet;
    }
}
