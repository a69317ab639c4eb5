// Stand-in for NGUI's UICamera: the input dispatcher; the host sets what is hovered and hit and delivers events through Notify.
using UnityEngine;

public class UICamera : MonoBehaviour {
    public static GameObject hoveredObject;
    public static RaycastHit lastHit;

    // Sends the event to go as a message (its UIEventListener answers "OnClick" with onClick).
    public static void Notify(GameObject go, string funcName, object obj) {
        if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
