using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps the right hand's normalised camera image position to a normalised screen position (0 to 1,
/// y down). The hand moves within a square one arm length wide centred on the right shoulder; out of
/// it, both coordinates are -1. The last few positions are averaged to steady the cursor.
/// </summary>
public class HoveringTranslator
{
	private const int SmoothingFrames = 5;

	private float armLength = 0f;
	private Queue<Vector2> recentPositions = new Queue<Vector2>();

	public void Init(float skeletonProximity, SkeletonJointProvider joints)
	{
		armLength = ArmLength(joints);
		recentPositions.Clear();
	}

	public void CameraWHToScreenWH(ref float x, ref float y, float skeletonProximity, SkeletonJointProvider joints)
	{
		// The arm is longest when stretched; the longest seen sets the region's size.
		armLength = Mathf.Max(armLength, ArmLength(joints));
		Vector2 shoulder = joints.RightShoulder.Position2D;
		float screenX = armLength > 0f ? (x - shoulder.x) / armLength + 0.5f : -1f;
		float screenY = armLength > 0f ? (y - shoulder.y) / armLength + 0.5f : -1f;

		if (screenX < 0f || screenX > 1f || screenY < 0f || screenY > 1f)
		{
			recentPositions.Clear();
			x = -1f;
			y = -1f;
			return;
		}

		recentPositions.Enqueue(new Vector2(screenX, screenY));
		if (recentPositions.Count > SmoothingFrames)
		{
			recentPositions.Dequeue();
		}
		Vector2 sum = Vector2.zero;
		foreach (Vector2 position in recentPositions)
		{
			sum += position;
		}
		x = sum.x / recentPositions.Count;
		y = sum.y / recentPositions.Count;
	}

	private static float ArmLength(SkeletonJointProvider joints)
	{
		return Vector2.Distance(joints.RightShoulder.Position2D, joints.RightElbow.Position2D)
			+ Vector2.Distance(joints.RightElbow.Position2D, joints.RightHand.Position2D);
	}
}
