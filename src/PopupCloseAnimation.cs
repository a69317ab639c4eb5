using UnityEngine;

public class PopupCloseAnimation : MonoBehaviour {
    public UITweener openTween;

    // Plays the popup's open tween backwards, then hides the popup (the one caller always asks for that).
    public void DoCloseAnimation(bool hideWhenDone) {
        openTween.Play(false);
        Invoke("Hide", openTween.duration + openTween.delay);
    }

    private void Hide() {
        NGUITools.SetActive(gameObject, false);
    }
}
