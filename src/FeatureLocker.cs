/// <summary>
/// A feature counts as unlocked once the player's level reaches unlockLevel.
/// </summary>
public static class FeatureLocker {
    public static bool IsFeatureUnlocked(string feature, int unlockLevel) {
        return App.Player.level >= unlockLevel;
    }
}
