using System;
using UnityEngine;

// The bonus wheel: the spins owned and one free spin a day, kept in PlayerPrefs (spins bought in its
// packs never come, as billing answers unpaid).
public class BonusWheelManager : MonoSingleton<BonusWheelManager> {
    const string SpinsKey = "bonus_wheel_spins";
    const string NextFreeKey = "bonus_wheel_next_free";

    public GameObject wheelWindow;

    public bool openStoreFirst;

    static DateTime NextFreeSpin {
        get {
            long ticks;
            long.TryParse(PlayerPrefs.GetString(NextFreeKey, "0"), out ticks);
            return new DateTime(ticks, DateTimeKind.Utc);
        }
    }

    public int NumberOfSpins {
        get { return PlayerPrefs.GetInt(SpinsKey, 0) + (NextFreeSpin <= DateTimeCheat.UtcNow ? 1 : 0); }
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

    // Queues the wheel; the spin packs come first when asked to, and alone when no spin is left
    // (callers only show).
    public void QueShowWindow(bool show) {
        int spins = NumberOfSpins;
        if (openStoreFirst || spins == 0) {
            openStoreFirst = false;
            BonusWheelBuyWindow store = ConnectionlessPopupManager.GetWindow<BonusWheelBuyWindow>();
            if (store != null) {
                WindowsManager.Instance.AddToQueue(store.gameObject);
            }
            if (spins == 0) {
                return;
            }
        }
        WindowsManager.Instance.AddToQueue(wheelWindow);
    }
}
