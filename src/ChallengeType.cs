using System.Collections.Generic;

public class ChallengeType {
    private static readonly List<ChallengeType> all = new List<ChallengeType>();

    public readonly int id;
    public readonly string localizationKey;
    // Place goals are met by a number at or below the target (1st is better than 3rd).
    public readonly bool lowerIsBetter;

    public static readonly ChallengeType CollectLoginBonus = new ChallengeType(1, "challenge_collect_login_bonus");
    public static readonly ChallengeType Spin = new ChallengeType(2, "challenge_spin");
    public static readonly ChallengeType SpinOnMachine = new ChallengeType(3, "challenge_spin_on_machine");
    public static readonly ChallengeType GetBigWin = new ChallengeType(4, "challenge_get_big_win");
    public static readonly ChallengeType BetAboveAmount = new ChallengeType(5, "challenge_bet_above_amount");
    public static readonly ChallengeType WinAboveAmount = new ChallengeType(6, "challenge_win_above_amount");
    public static readonly ChallengeType BigWinAboveAmount = new ChallengeType(7, "challenge_big_win_above_amount");
    public static readonly ChallengeType EarnFreeSpins = new ChallengeType(8, "challenge_earn_free_spins");
    public static readonly ChallengeType WinAboveAmountInFreeSpins = new ChallengeType(9, "challenge_win_above_amount_in_free_spins");
    public static readonly ChallengeType EarnVIPPoints = new ChallengeType(10, "challenge_earn_vip_points");
    public static readonly ChallengeType PlaceInTournament = new ChallengeType(11, "challenge_place_in_tournament", true);
    public static readonly ChallengeType WinDoubleUp = new ChallengeType(12, "challenge_win_double_up");
    public static readonly ChallengeType RespinFreeSpins = new ChallengeType(13, "challenge_respin_free_spins");
    public static readonly ChallengeType LevelUp = new ChallengeType(14, "challenge_level_up");
    public static readonly ChallengeType GainVIPLevel = new ChallengeType(15, "challenge_gain_vip_level");
    public static readonly ChallengeType WinJackpot = new ChallengeType(16, "challenge_win_jackpot");
    public static readonly ChallengeType InviteFriend = new ChallengeType(17, "challenge_invite_friend");
    public static readonly ChallengeType RecordEmailAdded = new ChallengeType(18, "challenge_email_added");
    public static readonly ChallengeType RecordFacebookConnected = new ChallengeType(19, "challenge_facebook_connected");
    public static readonly ChallengeType ShareToTwitter = new ChallengeType(20, "challenge_share_to_twitter");

    private ChallengeType(int id, string localizationKey, bool lowerIsBetter = false) {
        this.id = id;
        this.localizationKey = localizationKey;
        this.lowerIsBetter = lowerIsBetter;
        all.Add(this);
    }

    public static ChallengeType FromId(int id) {
        return all.Find(t => t.id == id);
    }
}
