/*
 * Shows a number on the sibling UILabel, either at once or animated from one value to another over
 * Duration seconds. TickTo arms the animation, and Update advances it each frame by linear
 * interpolation, rounding each step and ending exactly on the target. current holds the last shown
 * value, so the short TickTo overload starts from it.
 */
using UnityEngine;

public class TickUpLabel : MonoBehaviour {
    public enum TickOptions {
        TickTo,
        TickUpOnly,
        TickDownOnly
    }

    public float Duration = 1f;

    private UILabel label;
    private string format = "#,##0";
    private decimal current;
    private decimal from;
    private decimal to;
    private float elapsed;
    private bool ticking;

    public void SetText(decimal value, string format) {
        ticking = false;
        this.format = format;
        Show(value);
    }

    public void TickTo(decimal target, string format, TickOptions options) {
        TickTo(target, current, format, 0f, options);
    }

    public void TickTo(decimal target, decimal start, string format, float delay, TickOptions options) {
        // A move against the allowed direction skips the animation and jumps straight to target.
        if ((options == TickOptions.TickUpOnly && target < start) || (options == TickOptions.TickDownOnly && target > start)) {
            SetText(target, format);
            return;
        }
        this.format = format;
        from = start;
        to = target;
        // A negative elapsed time makes Update wait out the delay before the number moves.
        elapsed = -delay;
        ticking = true;
        Show(start);
    }

    void Update() {
        if (!ticking) {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < 0f) {
            return;
        }
        if (elapsed >= Duration) {
            ticking = false;
            Show(to);
        } else {
            // For example, from 100 to 200 with Duration 1, after 0.25 s the label shows 125;
            // decimal.Round rounds halves to even.
            Show(decimal.Round(from + (to - from) * (decimal)(elapsed / Duration)));
        }
    }

    private void Show(decimal value) {
        current = value;
        if (label == null) {
            label = GetComponent<UILabel>();
        }
        label.text = value.ToString(format);
    }
}
