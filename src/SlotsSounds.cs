/*
 * Holds the slot sounds in serializable groups, so they appear as sections in the inspector, and
 * plays a clip through SoundManager.
 */
using UnityEngine;

public class SlotsSounds : MonoSingleton<SlotsSounds> {
    [System.Serializable]
    public class Controls {
        public AudioClip betRaised;
        public AudioClip betLowered;
    }

    [System.Serializable]
    public class Rewards {
        public AudioClip levelUp;
    }

    [System.Serializable]
    public class Wins {
        public AudioClip doubleUpWinSound;
    }

    public Controls controls = new Controls();
    public Rewards rewards = new Rewards();
    public Wins wins = new Wins();

    public void PlaySound(AudioClip clip, string channel = "SFX", bool loop = false) {
        SoundManager.PlaySFX(clip, loop);
    }
}
