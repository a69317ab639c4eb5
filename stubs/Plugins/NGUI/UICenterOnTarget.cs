// Stand-in for an NGUI centering helper: moves its object so a target sits at the parent's centre.
using UnityEngine;

public class UICenterOnTarget : MonoBehaviour {
    public void RecenterOnGameObject(GameObject target) {
        Vector3 center = transform.parent != null ? transform.parent.position : Vector3.zero;
        transform.position += center - target.transform.position;
    }
}
