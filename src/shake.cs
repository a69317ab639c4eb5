using UnityEngine;

public class shake : MonoBehaviour {
    public float duration = 0.5f;
    public float magnitude = 10f;

    private Vector3 origin;
    private float remaining;

    public void Shake() {
        if (remaining <= 0f) {
            origin = transform.localPosition;
        }
        remaining = duration;
    }

    void Update() {
        if (remaining <= 0f) {
            return;
        }
        remaining -= Time.deltaTime;
        transform.localPosition = remaining > 0f ? origin + Random.insideUnitSphere * magnitude : origin;
    }
}
