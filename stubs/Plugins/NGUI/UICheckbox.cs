// Stand-in for NGUI's UICheckbox: a checked state shown by its check sprite.
using UnityEngine;

public class UICheckbox : MonoBehaviour {
    public UISprite checkSprite;

    bool mChecked = true;

    public bool isChecked {
        get { return mChecked; }
        set {
            mChecked = value;
            if (checkSprite != null) checkSprite.alpha = value ? 1f : 0f;
        }
    }
}
