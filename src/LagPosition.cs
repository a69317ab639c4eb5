/*
 * Makes an object trail its set local position. When other code moves the transform, that spot
 * becomes the target, and each frame the object eases toward it by speed times the frame time.
 */
using UnityEngine;

public class LagPosition : MonoBehaviour {
    public float speed = 10f;

    private Vector3 shown;
    private Vector3 target;

    void OnEnable() {
        shown = transform.localPosition;
        target = shown;
    }

    void Update() {
        // A position that differs from the last one written here means something else moved the
        // object.
        if (transform.localPosition != shown) {
            target = transform.localPosition;
        }
        shown = Vector3.Lerp(shown, target, speed * Time.deltaTime);
        transform.localPosition = shown;
    }
}
