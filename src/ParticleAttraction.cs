// Stands in for the renderer-side effect that pulls this object's particles to endPoint (particles are not simulated).
using UnityEngine;

public class ParticleAttraction : MonoBehaviour {
    public Transform endPoint;
}
