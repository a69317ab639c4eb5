/*
 * Shrinks the label when it holds more than maxDigits digits, scaling its original size by
 * maxDigits over the digit count. With 8 digits and a limit of 6, the scale becomes 0.75;
 * separators are not counted.
 */
using UnityEngine;

public class LimitIntLabelTextSize : MonoBehaviour {
    public int maxDigits = 6;

    private Vector3 baseScale;

    void Awake() {
        baseScale = transform.localScale;
    }

    public void checkLabelDigits() {
        int digits = 0;
        foreach (char c in GetComponent<UILabel>().text) {
            if (char.IsDigit(c)) {
                digits++;
            }
        }
        transform.localScale = digits > maxDigits ? baseScale * ((float)maxDigits / digits) : baseScale;
    }
}
