/// <summary>
/// Holds one shared decimal for the user's club contribution.
/// </summary>
public static class ClubManager {
    public static decimal clubUserContribution;
}
