// Stand-in for NGUI's UITexture: a widget showing a whole texture (nothing is rendered).
using UnityEngine;

public class UITexture : UIWidget {
    public Material material;
    public Texture mainTexture;

    // Scales the widget to the texture's size in pixels, as NGUI does.
    public override void MakePixelPerfect() {
        base.MakePixelPerfect();
        if (mainTexture != null) {
            transform.localScale = new Vector3(mainTexture.width, mainTexture.height, 1f);
        }
    }
}
