// Stand-in for NGUI's example DragDropItem: a draggable item carrying the prefab a surface places where it is dropped.
using UnityEngine;

public class DragDropItem : MonoBehaviour {
    public GameObject prefab;
}
