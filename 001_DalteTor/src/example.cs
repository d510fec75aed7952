/*
 * Makes the light fade smoothly between 0 and 1, once every duration seconds.
 */
using UnityEngine;

public class example : MonoBehaviour {
	public float duration = 1.0F;
	void Update() {
		float phi = Time.time / duration * 2 * Mathf.PI;
		float amplitude = Mathf.Cos(phi) * 0.5F + 0.5F;
		light.intensity = amplitude;
	}
}
