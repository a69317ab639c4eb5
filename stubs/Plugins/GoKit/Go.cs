// Stand-in for GoKit's Go: the runner that advances every playing tween each frame (a hidden object in the scene).
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour {
    static Go instance;
    static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

    public static void to(object target, float duration, GoTweenConfig config) {
        new GoTween(target, duration, config).play();
    }

    public static void killAllTweensWithTarget(object target) {
        foreach (AbstractGoTween tween in tweens.ToArray()) {
            if (tween is GoTween t && t.target == target) t.destroy();
        }
    }

    internal static void addTween(AbstractGoTween tween) {
        if (instance == null) {
            // A new runner (the old one went with its scene) starts with no tweens.
            tweens.Clear();
            GameObject go = new GameObject("GoKit");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<Go>();
        }
        if (!tweens.Contains(tween)) tweens.Add(tween);
    }

    internal static void removeTween(AbstractGoTween tween) {
        tweens.Remove(tween);
    }

    void Update() {
        foreach (AbstractGoTween tween in tweens.ToArray()) {
            if (!tween.isPlaying || !tweens.Contains(tween)) continue;
            if (tween.update(Time.deltaTime)) {
                tween.isPlaying = false;
                if (tween.autoRemoveOnComplete) tweens.Remove(tween);
            }
        }
    }
}
