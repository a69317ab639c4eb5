// Stand-in for NGUI's UIDraggablePanel: the scrollable panel; the callers only use it to reach its GameObject.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour {
}
