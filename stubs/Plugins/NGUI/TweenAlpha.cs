// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget on (or under) its GameObject.
using UnityEngine;

public class TweenAlpha : UITweener {
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished) {
        UIWidget widget = GetComponentInChildren<UIWidget>();
        if (widget != null) widget.alpha = Mathf.Lerp(from, to, factor);
    }
}
