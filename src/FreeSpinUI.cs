/*
 * Pressing start closes the free spin start bar, then posts OnFreeSpinsStart to notification
 * listeners.
 */
using UnityEngine;

public class FreeSpinUI : MonoSingleton<FreeSpinUI> {
    public FreeSpinStartBar startBar;

    public void OnStartFreeSpinPressed() {
        startBar.CloseAnimation();
        NotificationCenter.DefaultCenter.PostNotification(this, "OnFreeSpinsStart");
    }
}
