/*
 * Tracks whether the reels are spinning by observing the spin start and end notifications,
 * registered in Awake. GetSpinState reports the result.
 */
using UnityEngine;

public class ReelsManager : MonoSingleton<ReelsManager> {

    public enum SpinState {
        NONE,
        SPINNING
    }

    public enum SpinStyle {
        Staggered
    }

    /// <summary>
    /// NONE until the first OnSpinStarted arrives; NotificationCenter skips this observer while it
    /// is inactive, so the state doesn't change then.
    /// </summary>
    private SpinState spinState = SpinState.NONE;

    void Awake() {
        NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinStarted");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinEnded");
    }

    void OnSpinStarted() {
        spinState = SpinState.SPINNING;
    }

    void OnSpinEnded() {
        spinState = SpinState.NONE;
    }

    public SpinState GetSpinState() {
        return spinState;
    }
}
