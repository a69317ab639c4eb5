using UnityEngine;

/// <summary>
/// Attach to the root DragDrop objects to ensure they are scaled correctly.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag and Drop Root")]
public class DragDropRoot : MonoBehaviour
{
	static public Transform root;

	/// <summary>
	/// Static and shared, so the last root to run Awake wins.
	/// </summary>
	void Awake () { root = transform; }
}
