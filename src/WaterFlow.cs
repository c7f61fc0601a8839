/*
 * Scrolls the renderer's main texture offset with elapsed time so the surface appears to flow.
 */
using UnityEngine;

public class WaterFlow : MonoBehaviour {

	public float m_SpeedU = 0.1f;
	public float m_SpeedV = -0.1f;

	void Update() {
		// Offset grows linearly with time: after 10 seconds at 0.1 it is 1.0.
		float newU = Time.time * m_SpeedU;
		float newV = Time.time * m_SpeedV;

		if (renderer)
			renderer.material.mainTextureOffset = new Vector2(newU, newV);
	}
}
