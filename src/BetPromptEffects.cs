/*
 * Plays the max-bet unlock effects. FadeOutTexts plays every alpha tween forward and then calls
 * BurnAwayButton, which plays the button scale tween and shows the particles. EnableMaxBet only
 * reveals the max-bet button.
 */
using UnityEngine;

public class BetPromptEffects : MonoBehaviour {

    public GameObject particleContainer;
    public TweenScale btnScale;
    public TweenAlpha[] TweenAlphaGroup = new TweenAlpha[0];

    public GameObject MaxBetButton;
    public GameObject HighRollerJackpot;

    public void FadeOutTexts() {
        foreach (var tween in TweenAlphaGroup) {
            tween.Play(true);
        }

        BurnAwayButton();
    }

    public void BurnAwayButton() {
        btnScale.Play(true);
        if (particleContainer) {
            NGUITools.SetActive(particleContainer, true);
        }
    }

    public void EnableMaxBet() {
        if (MaxBetButton) {
            NGUITools.SetActive(MaxBetButton, true);
        }
        
    }
}
