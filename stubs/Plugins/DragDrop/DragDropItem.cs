// Stand-in for NGUI's example DragDropItem: an item that, when released, is dropped on what is under the pointer.
using UnityEngine;

public class DragDropItem : MonoBehaviour {
    // What a surface places where the item is dropped.
    public GameObject prefab;

    void OnPress(bool isPressed) {
        if (!isPressed) UICamera.Notify(UICamera.hoveredObject, "OnDrop", gameObject);
    }
}
