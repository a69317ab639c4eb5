using System;
using UnityEngine;

public static class SlotsRNGGod {

    private const int ReturningUserDays = 7;
    private const int ReturningUserLuckySpins = 20;
    private const double NewSessionHours = 4;
    private const int EarlySessionSpinCount = 10;

    public static int boostedSpins;
    public static int luckySpins;
    public static int earlySessionSpins;
    public static int engagementRating;
    public static int incentiveDay;
    public static bool returningUserBonusWheelBoost;

    // Engagement incentives, one per incentive day: a big win, then a wheel jackpot, then a 10x free spin.
    public static bool engagementBigWin { get { return incentiveDay == 1; } }
    public static bool engagementWheelJackpot { get { return incentiveDay == 2; } }
    public static bool engagement10XFreespin { get { return incentiveDay == 3; } }

    public static void setReturningUser(TimeSpan timeAway) {
        if (timeAway.TotalDays >= ReturningUserDays) {
            luckySpins = ReturningUserLuckySpins;
            returningUserBonusWheelBoost = true;
        }
    }

    // When the last session began hours ago, the first spins of this one are early-session spins.
    public static void setPlayerSession() {
        DateTime lastSession;
        if (DateTime.TryParse(PlayerPrefs.GetString("player_last_session", string.Empty), out lastSession)
            && (DateTime.UtcNow - lastSession).TotalHours >= NewSessionHours) {
            earlySessionSpins = EarlySessionSpinCount;
        }
        PlayerPrefs.SetString("player_last_session", DateTime.UtcNow.ToString());
    }

    public static void debugAddDayForEngagement() {
        incentiveDay++;
        engagementRating = 0;
    }
}
