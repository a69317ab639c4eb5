/// <summary>
/// Names the three goal tiers and gives the format key for their localized names.
/// </summary>
public static class DailyGoalTierManager {
    public const string tierLocalizationKey = "daily_goals_tier_{0}";

    public enum DailyGoalTier {
        Bronze,
        Silver,
        Gold
    }
}
