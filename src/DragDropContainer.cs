using UnityEngine;

/// <summary>
/// Attach to cell or parent of items to be repositioned.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag and Drop Container")]
public class DragDropContainer : MonoBehaviour
{
}
