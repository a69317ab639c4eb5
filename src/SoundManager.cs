// Stands in for the audio output device: a played clip is recorded in `played`, not heard.
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager {
    public static readonly List<AudioClip> played = new List<AudioClip>();

    public static void PlaySFX(AudioClip clip, bool loop = false, float delay = 0f, float minDistance = float.MaxValue, float maxDistance = float.MaxValue, Vector3 position = default(Vector3), Transform parent = null, SoundDuckingSetting ducking = SoundDuckingSetting.DoNotDuck, float pitchVariance = 0f, float volume = 1f) {
        if (clip != null) {
            played.Add(clip);
        }
    }
}
