/*
 * Passes auto-spin cancellation to SlotsEngine's CancelAutoAndPending.
 */
using UnityEngine;

public class ButtonAutoSpin : MonoSingleton<ButtonAutoSpin> {
    public void CancelAutoSpin() {
        MonoSingletonSelfGenerating<SlotsEngine>.Instance.CancelAutoAndPending();
    }
}
