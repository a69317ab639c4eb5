/*
 * Groups Inspector references for the free-spin HUD: labels, a count-up total, a position tween,
 * multiplier markers, a locked-symbol indicator and a coin destination.
 */
using UnityEngine;

public class FreeSpinStatusBar : MonoBehaviour
{
    public UILabel spinsRemainingLabel;
    public CountUpLabel spinsTotalWonLabel;
    public TweenPosition spinHUDTween;
    public GameObject freeSpin2XLabel;
    public GameObject freeSpin3XLabel;
    public UILabel oddsLabel;
    public FreeSpinLockedSymbolsIndicator freeSpinLockedSymbols;
    public GameObject freeSpinCoinDestination;

    private void OnEnable()
    {
    }
}
