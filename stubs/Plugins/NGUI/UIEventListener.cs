// Stand-in for NGUI's UIEventListener: a component that turns the click message into a delegate call.
using UnityEngine;

public class UIEventListener : MonoBehaviour {
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick() {
        if (onClick != null) onClick(gameObject);
    }

    // The listener of go, added when it has none.
    public static UIEventListener Get(GameObject go) {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
