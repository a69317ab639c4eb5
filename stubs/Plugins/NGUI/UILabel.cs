// Stand-in for NGUI's UILabel: a text widget that keeps its text and effect colour (nothing is rendered).
using UnityEngine;

public class UILabel : UIWidget {
    public enum Effect {
        None,
    }

    public string text = string.Empty;
    public Color effectColor = Color.black;
}
