using System;
using UnityEngine;

// The bonus wheel: one free spin a day (spins bought in its packs never come, as billing answers unpaid).
public class BonusWheelManager : MonoSingleton<BonusWheelManager> {
    const string NextFreeKey = "bonus_wheel_next_free";

    [SerializeField] private GameObject wheelWindow;

    public bool openStoreFirst;

    static DateTime NextFreeSpin {
        get {
            long ticks;
            long.TryParse(PlayerPrefs.GetString(NextFreeKey, "0"), out ticks);
            return new DateTime(ticks, DateTimeKind.Utc);
        }
    }

    public int NumberOfSpins {
        get { return NextFreeSpin <= DateTimeCheat.UtcNow ? 1 : 0; }
    }

    public string TimerMessage {
        get {
            TimeSpan left = NextFreeSpin - DateTimeCheat.UtcNow;
            if (left <= TimeSpan.Zero) {
                return Localization.Localize("spin_now", "SPIN NOW");
            }
            return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }
    }

    // Makes the free spin available now.
    public static void HardReset() {
        PlayerPrefs.DeleteKey(NextFreeKey);
        PlayerPrefs.Save();
        if (Instance != null) {
            Instance.gameObject.DispatchEvent("BonusWheelUpdateUI");
        }
    }

    // Shows the wheel, or the spin packs first when asked to or when no spin is left (callers only show).
    public void QueShowWindow(bool show) {
        if (openStoreFirst || NumberOfSpins == 0) {
            openStoreFirst = false;
            ConnectionlessPopupManager.EnableWindow<BonusWheelBuyWindow>(128, true);
            return;
        }
        NGUITools.SetActive(wheelWindow, true);
    }
}
