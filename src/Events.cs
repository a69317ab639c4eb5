// Names of the analytics events.
public static class Events {
    public const string BUY_BUTTON = "Buy Button";
    public const string CHANGE_BET_FTUX = "Change Bet FTUX";
    public const string GAMEPLAY_CHANGE_BET = "Gameplay Change Bet";
}
