// Stand-in for NGUI's UIButton: a button that can be switched on and off (its collider follows, as in NGUI).
using UnityEngine;

public class UIButton : MonoBehaviour {
    bool mEnabled = true;

    public bool isEnabled {
        get { return mEnabled; }
        set {
            mEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
        }
    }
}
