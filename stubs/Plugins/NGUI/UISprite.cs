// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas (nothing is rendered).
using UnityEngine;

public class UISprite : UIWidget {
    public UIAtlas atlas;
    public string spriteName;

    // Sets the colour even when it equals the current one (the plain setter may skip that case).
    public Color setColorSkipCheck {
        set { mColor = value; }
    }

    // Scales the sprite to its size in the atlas, as NGUI does for a simple sprite.
    public override void MakePixelPerfect() {
        base.MakePixelPerfect();
        UIAtlas.Sprite sp = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (sp != null) {
            transform.localScale = new Vector3(sp.outer.width, sp.outer.height, 1f);
        }
    }
}
