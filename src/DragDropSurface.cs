/*
 * Handles a drop on this object: if the dropped object carries a DragDropItem, a copy of its
 * prefab is placed at the UI camera's last hit point, optionally turned to face along the surface
 * normal, and the dragged object is destroyed.
 */
using UnityEngine;

/// <summary>
/// Attach to the object that's going to receive dragged objects.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag and Drop Surface")]
public class DragDropSurface : MonoBehaviour
{
	public bool rotatePlacedObject = false;

	void OnDrop (GameObject go)
	{
		DragDropItem item = go.GetComponent<DragDropItem>();

		if (item != null)
		{
			GameObject copy = NGUITools.AddChild(gameObject, item.prefab);
			Transform t = copy.transform;
			
			t.position = UICamera.lastHit.point;
			
			if (rotatePlacedObject)
			{
				t.rotation = Quaternion.LookRotation(UICamera.lastHit.normal) * Quaternion.Euler(90f, 0f, 0f);
			}
			Destroy(go);
		}
	}
}
