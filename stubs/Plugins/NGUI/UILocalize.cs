// Stand-in for NGUI's UILocalize: shows the localized text of its key on the UILabel (or sprite) beside it.
using System.Collections.Generic;
using UnityEngine;

public class UILocalize : MonoBehaviour {
    internal static readonly List<UILocalize> live = new List<UILocalize>();

    public string key;
    public string[] keyParams;

    bool mStarted;

    void OnEnable() {
        live.Add(this);
        if (mStarted) Localize();
    }

    void OnDisable() {
        live.Remove(this);
    }

    void Start() {
        mStarted = true;
        Localize();
    }

    // The value of key (the label's current text is the fallback, and the key when empty),
    // formatted with keyParams.
    public void Localize() {
        UIWidget w = GetComponent<UIWidget>();
        UILabel lbl = w as UILabel;
        UISprite sp = w as UISprite;
        if (string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;
        string val = Localization.Localize(string.IsNullOrEmpty(key) ? name : key, lbl != null ? lbl.text : null);
        if (keyParams != null) val = string.Format(val, keyParams);
        updateLabel(ref lbl, ref sp, val);
    }

    public void updateLabel(ref UILabel lbl, ref UISprite sp, string val) {
        if (lbl != null) {
            lbl.text = val;
        } else if (sp != null) {
            sp.spriteName = val;
            sp.MakePixelPerfect();
        }
    }
}
