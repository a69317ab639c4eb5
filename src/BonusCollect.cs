using System;

public static class BonusCollect {
    // Makes the daily bonus collectable again.
    public static void HardReset() {
        App.Player.last_daily_credits = DateTime.MinValue;
        App.Player.SaveState();
    }
}
