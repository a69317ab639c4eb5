using UnityEngine;

public class WorldToScreenSpaceAnchor : MonoBehaviour {
    public Camera worldCamera;
    public Transform anchorTo;

    public void Anchor() {
        transform.position = anchorTo.position;
    }
}
