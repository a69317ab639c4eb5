// Stand-in for NGUI's UISlider: a 0..1 value that tells its receiver when it changes.
using UnityEngine;

public class UISlider : MonoBehaviour {
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";

    float mValue = 1f;

    public float sliderValue {
        get { return mValue; }
        set {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) {
                eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
