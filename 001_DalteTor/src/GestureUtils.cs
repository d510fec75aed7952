/*
 * Static helpers that turn 2D joint positions into shoulder width, point distance and a
 * hands-near-head test used by the gesture fragments.
 */
using System;
using UnityEngine;

public class GestureUtils {
	public GestureUtils () {
	}
	public static float CalculateShoulderWidthInW(SkeletonJointProvider jointProvider){
		return Math.Abs(jointProvider.RightShoulder.Position2D.x-jointProvider.LeftShoulder.Position2D.x);
	}
	
	public static float CalcDistanceInPixels(JointFrameInfo joint1,JointFrameInfo joint2){
		
		float x = joint1.Position2D.x-joint2.Position2D.x;
		float y = joint1.Position2D.y-joint2.Position2D.y;
		
		return (float)Math.Sqrt((double)(x*x + y*y));
	}
	public static bool areBothHandCloseToHeadInW(SkeletonJointProvider jointProvider){
		
		
		
		float shoulderWidth = CalculateShoulderWidthInW(jointProvider);
	
		
		// Each hand's x must lie within 1.5 shoulder widths of head x, so a width of 0.2 allows
		// 0.3. A zero width rejects any nonzero offset.
		if(Math.Abs(jointProvider.LeftHand.Position2D.x - jointProvider.Head.Position2D.x) > 1.5*shoulderWidth){
			
			return false;	
			
		}
		
		if(Math.Abs(jointProvider.RightHand.Position2D.x - jointProvider.Head.Position2D.x) > 1.5*shoulderWidth){
			
			return false;
		}
		return true;
	}
}
