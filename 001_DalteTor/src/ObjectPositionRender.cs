/*
 * Leaves a trail while testing: on each frame the object has moved, LateUpdate drops a yellow copy
 * of prefabObj at its position, and pressing R destroys every copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPositionRender : MonoBehaviour {
	public GameObject prefabObj;
	private Vector3 lastPosition = Vector3.zero;
	private List <GameObject> balls = new List<GameObject>();

	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown(KeyCode.R))
			ClearObjects();

	}
	
	void LateUpdate () {
	
		// Checked after the frame's movement, so a marker is dropped only on frames where the
		// position changed.
		if(transform.position != lastPosition)
		{
			DrawPosition();
			lastPosition = transform.position;
		}
	
	}
	
	void DrawPosition()
	{
		// Paint the ball at the point on the screen
		GameObject obj = (GameObject)Instantiate(prefabObj);
		obj.transform.position = transform.position;
		obj.layer = 8;
		
		obj.renderer.material.color = Color.yellow;
		
		balls.Add(obj);
	}
	
	void ClearObjects()
	{
		int count = balls.Count;
		
		for(int i = count-1; i >= 0; i--)
		{
			Destroy(balls[i]);
		}
		
		balls.Clear();
	}
}
