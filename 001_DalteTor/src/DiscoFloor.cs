using UnityEngine;

/// <summary>
/// Logs the floor material and its _Light_1 value once at start; nothing runs per frame.
/// </summary>
public class DiscoFloor : MonoBehaviour {

	// Use this for initialization
	void Start () {

		Debug.Log(gameObject.renderer.material);
		Debug.Log(gameObject.renderer.material.GetFloat("_Light_1"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
