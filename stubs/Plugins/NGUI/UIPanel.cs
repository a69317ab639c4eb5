// Stand-in for NGUI's UIPanel: the widget container; the callers only use it to reach its GameObject.
using UnityEngine;

public class UIPanel : MonoBehaviour {
}
