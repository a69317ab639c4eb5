// Stand-in for NGUI's UIGrid: lays its children out in cells.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike NGUI's UIGrid, which lays its children out by itself when it starts, this stub moves them
/// only when Reposition is called.
/// </summary>
public class UIGrid : MonoBehaviour {
    public enum Arrangement {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;

    // Places the children (by name when sorted) cell after cell, wrapping after maxPerLine.
    public void Reposition() {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in transform) {
            if (child.gameObject.activeSelf || !hideInactive) list.Add(child);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int x = 0;
        int y = 0;
        foreach (Transform t in list) {
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal ?
                new Vector3(cellWidth * x, -cellHeight * y, depth) :
                new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0) {
                x = 0;
                ++y;
            }
        }
    }
}
