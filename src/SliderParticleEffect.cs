/*
 * Switches the assigned effect object on and off for its callers.
 */
using UnityEngine;

public class SliderParticleEffect : MonoBehaviour {
    public GameObject effect;

    public void StartEffect() {
        NGUITools.SetActive(effect, true);
    }

    public void StopEffect() {
        NGUITools.SetActive(effect, false);
    }
}
