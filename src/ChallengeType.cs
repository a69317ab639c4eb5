/*
 * A fixed set of challenge kinds, each built once with a numeric id and added to a shared list as
 * it is created, so FromId can find a kind by its id. Kinds whose goals are places set
 * lowerIsBetter.
 */
using System.Collections.Generic;

public class ChallengeType {
    /// <summary>
    /// Static fields are initialized in the order they are declared, so this list must stay above
    /// the kinds below; otherwise each constructor would add to a null list.
    /// </summary>
    private static readonly List<ChallengeType> all = new List<ChallengeType>();

    public readonly int id;
    // Place goals are met by a number at or below the target (1st is better than 3rd).
    public readonly bool lowerIsBetter;

    public static readonly ChallengeType CollectLoginBonus = new ChallengeType(1);
    public static readonly ChallengeType Spin = new ChallengeType(2);
    public static readonly ChallengeType SpinOnMachine = new ChallengeType(3);
    public static readonly ChallengeType GetBigWin = new ChallengeType(4);
    public static readonly ChallengeType BetAboveAmount = new ChallengeType(5);
    public static readonly ChallengeType WinAboveAmount = new ChallengeType(6);
    public static readonly ChallengeType BigWinAboveAmount = new ChallengeType(7);
    public static readonly ChallengeType EarnFreeSpins = new ChallengeType(8);
    public static readonly ChallengeType WinAboveAmountInFreeSpins = new ChallengeType(9);
    public static readonly ChallengeType EarnVIPPoints = new ChallengeType(10);
    /// <summary>
    /// This is the only kind built with lowerIsBetter set to true.
    /// </summary>
    public static readonly ChallengeType PlaceInTournament = new ChallengeType(11, true);
    public static readonly ChallengeType WinDoubleUp = new ChallengeType(12);
    public static readonly ChallengeType RespinFreeSpins = new ChallengeType(13);
    public static readonly ChallengeType LevelUp = new ChallengeType(14);
    public static readonly ChallengeType GainVIPLevel = new ChallengeType(15);
    public static readonly ChallengeType WinJackpot = new ChallengeType(16);
    public static readonly ChallengeType InviteFriend = new ChallengeType(17);
    public static readonly ChallengeType RecordEmailAdded = new ChallengeType(18);
    public static readonly ChallengeType RecordFacebookConnected = new ChallengeType(19);
    public static readonly ChallengeType ShareToTwitter = new ChallengeType(20);
    public static readonly ChallengeType CompleteSilverDailyGoals = new ChallengeType(21);

    private ChallengeType(int id, bool lowerIsBetter = false) {
        this.id = id;
        this.lowerIsBetter = lowerIsBetter;
        all.Add(this);
    }

    /// <summary>
    /// This is a linear search that returns null for an id no kind uses, such as 0 or 22. The ids 1
    /// to 21 are unique, so the first match is the only one.
    /// </summary>
    public static ChallengeType FromId(int id) {
        return all.Find(t => t.id == id);
    }
}
