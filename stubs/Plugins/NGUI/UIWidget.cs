// Stand-in for NGUI's UIWidget: the base of drawn widgets, keeping colour, alpha and depth (nothing is rendered).
using UnityEngine;

public class UIWidget : MonoBehaviour {
    [SerializeField] protected Color mColor = Color.white;

    public int depth;

    public Color color {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    // Snaps the widget to whole units, as NGUI does before sizing it to its content.
    public virtual void MakePixelPerfect() {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), pos.z);
    }
}
