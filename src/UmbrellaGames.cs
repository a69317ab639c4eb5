/// <summary>
/// Thirteen enum values, GAME1 to GAME13, with underlying values 0 to 12.
/// </summary>
public static class UmbrellaGames {
    public enum GameNames {
        GAME1,
        GAME2,
        GAME3,
        GAME4,
        GAME5,
        GAME6,
        GAME7,
        GAME8,
        GAME9,
        GAME10,
        GAME11,
        GAME12,
        GAME13
    }
}
