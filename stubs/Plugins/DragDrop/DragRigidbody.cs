// Stand-in for Unity's standard DragRigidbody script: keeps the spring settings used to drag bodies (there is no physics here).
using UnityEngine;

public class DragRigidbody : MonoBehaviour {
    public float spring = 50f;
    public float damper = 5f;
    public float drag = 10f;
    public float angularDrag = 5f;
}
