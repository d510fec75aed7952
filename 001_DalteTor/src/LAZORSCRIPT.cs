/*
 * Swings this object back and forth around Vector3.forward. angleCount accumulates the scaled
 * speed each frame, and speed flips sign whenever angleCount passes either limit. Frame time comes
 * from GameplayManager rather than from Unity's Time.
 */
using UnityEngine;

public class LAZORSCRIPT : MonoBehaviour {
	
	float angleCount = 0;
	
	public float angleMaxLimit = 1;
	public float angleMinLimit = -1;
	
	public float speed = 0.2f;
	public float incrementDirection = 1;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		float adjustedSpeed = speed * GameSceneSingleton<GameplayManager>.Instance.DeltaTime;
		
		angleCount += adjustedSpeed;
		
		if(angleCount > angleMaxLimit)
		{
			speed *= -1;
			angleCount = angleMaxLimit;
		}
		else if(angleCount < angleMinLimit)
		{
			speed *= -1;
			angleCount = angleMinLimit;
		}
		
		// adjustedSpeed was computed before any flip, so the frame that crosses a limit still
		// rotates in the old direction; the reversal shows from the next frame.
		gameObject.transform.RotateAround (Vector3.forward, adjustedSpeed * incrementDirection);
	}
}
