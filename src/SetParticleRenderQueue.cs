/*
 * Sets the particle system's material render queue at Start, in the editor too, on the shared or a
 * per-object material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetParticleRenderQueue : MonoBehaviour {

	public int renderQue = 2999;
	public bool useSharedMaterial = true;
	
	void Start () {
		ApplyChanges();
	}

	void ApplyChanges() {
		if(!useSharedMaterial) {
			particleSystem.renderer.material.renderQueue = renderQue;
		} else {
			particleSystem.renderer.sharedMaterial.renderQueue = renderQue;
		}
	}
	
}
