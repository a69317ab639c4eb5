/*
 * Holds carousel spring tuning for the inspector: a serializable hinge wrapping a Unity
 * JointSpring, plus velocity thresholds and spring strength.
 */
using UnityEngine;

public class UICarousel : MonoBehaviour {
    [System.Serializable]
    public class Hinge {
        public JointSpring spring;
    }

    public Hinge hingeJoint = new Hinge();
    public float springCutOffVelocity = 10f;
    public float springSnapAtVelocity = 5f;
    public float springSnapVelocity = 20f;
    public float nonDragSpringStrength = 50f;
}
