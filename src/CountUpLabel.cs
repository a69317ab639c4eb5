/*
 * Counts a UILabel from mStartValue up to a new value over duration seconds, showing a rounded
 * number each frame. SetText starts a count, and when the count ends the target becomes the start
 * of the next one.
 */
using UnityEngine;

public class CountUpLabel : MonoBehaviour {
    public float duration = 1f;
    public decimal mStartValue;

    private UILabel mLabel;
    private decimal mTarget;
    private float mElapsed;
    private bool mCounting;

    public void SetText(decimal value) {
        mTarget = value;
        mElapsed = 0f;
        mCounting = true;
        Show(mStartValue);
    }

    void Update() {
        if (!mCounting) {
            return;
        }
        mElapsed += Time.deltaTime;
        // Reaching duration shows the exact target, so rounding never leaves the count short of
        // it.
        if (mElapsed >= duration) {
            mCounting = false;
            mStartValue = mTarget;
            Show(mTarget);
        } else {
            // The value is a linear blend: from 100 to 200 with a duration of 1, it shows 125
            // after 0.25 s.
            Show(decimal.Round(mStartValue + (mTarget - mStartValue) * (decimal)(mElapsed / duration)));
        }
    }

    private void Show(decimal value) {
        if (mLabel == null) {
            mLabel = GetComponent<UILabel>();
        }
        mLabel.text = value.ToString(Game.numberFormatInt);
    }
}
