/*
 * Turns screen touches into punch and dodge results once per frame. Update runs CheckForTap, which
 * resets the result and reports a jab for the first touch beginning this frame, then
 * CheckForSwipe, which tracks touches in two index-aligned lists and lets SwipesUpdate classify
 * their accumulated movement, possibly replacing the jab. GetInputResult returns whatever the last
 * Update left.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputTest : MonoBehaviour {

	public struct SwipeData
	{
		public Vector2 totalPosition;
		public float startTime;
		public bool isLeft; 

		/// <summary>
		/// A touch starting exactly on the midline counts as left, for example x = 540 on a
		/// 1080-wide screen.
		/// </summary>
		public SwipeData(float time,Vector2 startPosition)
		{
			startTime=time;
			if(startPosition.x > Screen.width/2) {
				isLeft = false;
			} else {
				isLeft = true;
			}
			totalPosition = new Vector2(0,0);
		}

	}

	public enum InputResult
	{
		LeftJab=0,RightJab,LeftHook,RightHook,LeftUppercut,RightUppercut,LeftDodge,RightDodge,None
	}


	
	/// <summary>
	/// Index i in l_swipeData and l_touch describes the same finger, and every add and remove
	/// changes both lists.
	/// </summary>
	private List<SwipeData> l_swipeData = new List<SwipeData>();
	private List<Touch> l_touch = new List<Touch>();

	private InputResult inputResult = InputResult.None;

	public InputResult GetInputResult() {
		return inputResult;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		CheckForTap ();
		CheckForSwipe ();
	}

	private void CheckForTap() {
		inputResult = InputResult.None;
		for(int i = 0; i < Input.touches.Length; i++) {
			if(Input.touches[i].phase.Equals(TouchPhase.Began)) {
				if(Input.touches[i].position.x > Screen.width / 2) {
					inputResult = InputResult.RightJab;
				} else {
					inputResult = InputResult.LeftJab;
				}
				break;
			}
		}
	}

	private void CheckForSwipe() {
		for(int i = 0; i < Input.touches.Length; i++)
		{		
			if(Input.touches[i].phase.Equals(TouchPhase.Began))
			{
				l_swipeData.Add(new SwipeData(Time.timeSinceLevelLoad,Input.touches[i].position));
				l_touch.Add(Input.touches[i]);	
			} 
			else
			{
				// Touch is a copied struct, so the stored copy is replaced to see its new phase
				// and delta; fingers that are not tracked are ignored.
				int kept = l_touch.FindIndex(t => t.fingerId == Input.touches[i].fingerId);
				if (kept >= 0) l_touch[kept] = Input.touches[i];
			}
		}

		// Only the first ended or cancelled touch is dropped each frame; any others wait for later
		// frames.
		int index = 0;
		for (index=0;index<l_touch.Count;index++) 
		{
			if (l_touch[index].phase.Equals(TouchPhase.Ended) || l_touch[index].phase.Equals(TouchPhase.Canceled)) 
			{
				break;
			}
		}
		
		if (index < l_touch.Count)
		{
			l_swipeData.RemoveAt(index);
			l_touch.RemoveAt(index);
		}

		SwipesUpdate();
	}
	
	private void SwipesUpdate()
	{
		for(int i=0; i<l_touch.Count;i++)
		{						
			if(l_touch[i].phase.Equals(TouchPhase.Moved))
			{				
				SwipeData swipe = l_swipeData[i];
				swipe.totalPosition += l_touch[i].deltaPosition;
				l_swipeData[i] = swipe;
			}
		}

		for(int i=0; i<l_touch.Count;i++)
		{
			// Touches younger than 0.1 seconds are not classified; after that, a swipe keeps
			// producing its result every frame until its finger is removed.
			if (Time.timeSinceLevelLoad - l_swipeData[i].startTime >= 0.1f) 
			{
				if (MathUtil.Approx (l_swipeData[i].totalPosition.x, 0f, 20f)) 
				{
					// Movement counts only at 100 or more along one axis while MathUtil.Approx
					// accepts the other axis against 0 with 20; a classified touch breaks the
					// loop, but an unclassified one sets None, which can clear this frame's jab.
					if (l_swipeData[i].totalPosition.y <= -100) {
						
						if (l_swipeData [i].isLeft) {
							inputResult = InputResult.LeftDodge;
							break;
						} else if (!l_swipeData [i].isLeft) {
							inputResult = InputResult.RightDodge;
							break;
						}
					} else if (l_swipeData[i].totalPosition.y >= 100) 
					{
						if (l_swipeData [i].isLeft) {
							inputResult = InputResult.LeftUppercut;
							break;
						} else if (!l_swipeData [i].isLeft) {
							inputResult = InputResult.RightUppercut;
							break;
						}
					} else {
						inputResult = InputResult.None;
					}		
				} 
				else if (MathUtil.Approx (l_swipeData[i].totalPosition.y, 0f, 20f)) {
					if (l_swipeData[i].totalPosition.x <= -100) 
					{
						inputResult = InputResult.LeftHook;
						break;						
					} 
					else if (l_swipeData[i].totalPosition.x >= 100) 
					{
						inputResult = InputResult.RightHook;
						break;
					}
					else {
						inputResult = InputResult.None;
					}
				} else {
					inputResult = InputResult.None;
				}
			} 
		}
	}


}
