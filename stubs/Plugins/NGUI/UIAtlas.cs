// Stand-in for NGUI's UIAtlas: the list of sprites of one texture atlas, with NGUI's replacement chain.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour {
    [Serializable]
    public class Sprite {
        public string name;
        public Rect outer;
    }

    public List<Sprite> spriteList = new List<Sprite>();

    UIAtlas mReplacement;

    // Another atlas that answers in this one's place (used to swap atlases at run time).
    public UIAtlas replacement {
        get { return mReplacement; }
        set { mReplacement = value == this ? null : value; }
    }

    internal Sprite GetSprite(string name) {
        if (mReplacement != null) return mReplacement.GetSprite(name);
        if (string.IsNullOrEmpty(name)) return null;
        return spriteList.Find(s => s.name == name);
    }

    // The names of the sprites that contain match (ignoring case).
    public BetterList<string> GetListOfSprites(string match) {
        if (mReplacement != null) return mReplacement.GetListOfSprites(match);
        BetterList<string> list = new BetterList<string>();
        foreach (Sprite s in spriteList) {
            if (s.name != null && s.name.IndexOf(match ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0) list.Add(s.name);
        }
        return list;
    }

    // Asks the renderer to rebuild what uses this atlas: nothing is rendered here, and sprites
    // resolve their atlas through the replacement chain when asked.
    public void MarkAsDirty() {
    }
}
