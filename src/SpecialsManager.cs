using System;
using UnityEngine;

public static class SpecialsManager {
    public const string double_xp_tournament = "double_xp_tournament";
    public const string extra_bonus_spins = "extra_bonus_spins";
    public const string half_price_tournament = "half_price_tournament";
    public const string ten_xp_top_tournament = "ten_xp_top_tournament";

    // A special is active until the end time that its purchase stored.
    public static bool IsActive(string special) {
        long end;
        return long.TryParse(PlayerPrefs.GetString("special_end_" + special, "0"), out end) && end > DateTimeCheat.UtcNow.Ticks;
    }
}
