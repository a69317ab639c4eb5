// Stand-in for NGUI's UIButtonTween: plays the tweens of a target (itself by default) in a set direction.
using UnityEngine;

public class UIButtonTween : MonoBehaviour {
    public enum Direction {
        Reverse = -1,
        Forward = 1,
    }

    public GameObject tweenTarget;
    public bool includeChildren;
    public Direction playDirection = Direction.Forward;
    public bool resetOnPlay;

    // Plays the tweens of an active target (backwards when playDirection is Reverse).
    public void Play(bool forward) {
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!go.activeInHierarchy) return;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        if (playDirection == Direction.Reverse) forward = !forward;
        foreach (UITweener tw in tweens) {
            tw.Play(forward);
            if (resetOnPlay) tw.Reset();
        }
    }
}
