/*
 * Checks one frame for the extended left jab. After the right-hand, hands-near-head and
 * hand-height checks, a frame counts toward the hold in one of two cases. Either the left hand
 * sits close to the left elbow with the elbow near shoulder height, or the hand and elbow are both
 * raised with the elbow above the head. Consecutive counted frames end in Completed once the
 * checker says enough, and any other frame restarts the count through Init.
 */
using System;
using DalteTor.Net.ExtremeMotion.Api;
using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// Left jab down, shoulder up, close to front body
	/// </summary>
	public class LeftJabFragment2: IRecognitionFragment {
        //repeated action checker
        private RepeatedActionChecker repeatedActionChecker=new RepeatedActionChecker(0.05f);
		public LeftJabFragment2 () {}
		
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {
			// Right hand above head
			if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y) {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "ABOVE-HEAD";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
            }
			
			//both hands should be close to the head
			if(!GestureUtils.areBothHandCloseToHeadInW(jointProvider)){
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "TOO-FAR-SIDE";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
			}
			
			// Left hand is low
			if (jointProvider.LeftHand.Position2D.y > (jointProvider.ShoulderCenter.Position2D.y + jointProvider.HipCenter.Position2D.y) / 2) {
                // The limit is the midpoint between shoulder centre and hip centre. Shoulder y 0.3
                // and hip y 0.7 give 0.5, so a left hand at y 0.55 fails.
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "HAND-TO-LOW";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
			}
			
            // Both hand-to-elbow gaps are scaled by shoulder width, so the test follows the body's
            // size in the frame.
            float closeConstant = DynamicRecognitionManager.CLOSE_SHOULDER_CONSTANT * GestureUtils.CalculateShoulderWidthInW(jointProvider);
			float distanceYLeftHandElbow = Math.Abs(jointProvider.LeftHand.Position2D.y - jointProvider.LeftElbow.Position2D.y);
			float distanceXLeftHandElbow = Math.Abs(jointProvider.LeftHand.Position2D.x - jointProvider.LeftElbow.Position2D.x);

            // First accepted pose: the hand is within closeConstant of the elbow on both axes, and
            // MathUtil.Approx accepts elbow y against shoulder y with 0.4 of the shoulder width. A
            // frame failing it falls through to the raised pose rather than restarting.
            if (distanceYLeftHandElbow <= closeConstant 
				&& distanceXLeftHandElbow <= closeConstant ) {
                //if elbow is at the same level as the left shoulder
                if (MathUtil.Approx(jointProvider.LeftElbow.Position2D.y, jointProvider.LeftShoulder.Position2D.y, GestureUtils.CalculateShoulderWidthInW(jointProvider) * 0.4f))
                {
                    if (repeatedActionChecker.IncrementAndTestIsEnough())
                    {
                        DynamicRecognitionManager.DEBUG_TEXT_FAIL = "GOOD JAB !!!!!!!!!  GOOD JAB  !!!!!!!!!!very close together";
                        DynamicRecognitionManager.RETURN_TEXT = "T";
                        return FragmentRecognitionState.Completed;
                    }
                    else
                    {
                        return FragmentRecognitionState.Halted;
                    }
                }
            }

            //reverse highjab
            if (
                jointProvider.LeftHand.Position2D.y < jointProvider.LeftElbow.Position2D.y)
            {
                // Second accepted pose: the hand is above the elbow and the elbow is above the
                // head. It shares the same counter, so frames in either pose add to one hold.
                if (jointProvider.LeftElbow.Position2D.y < jointProvider.Head.Position2D.y)
                {
                    if (repeatedActionChecker.IncrementAndTestIsEnough())
                    {
                        DynamicRecognitionManager.DEBUG_TEXT_FAIL = "GOOD JAB !!!!!!!!!  GOOD JAB  !!!!!!!!!! High Jab!";
                        DynamicRecognitionManager.RETURN_TEXT = "T";
                        return FragmentRecognitionState.Completed;
                    }
                    else
                    {
                        return FragmentRecognitionState.Halted;
                    }
                }
            }

            repeatedActionChecker.Init();
			return FragmentRecognitionState.Halted;
		}
	}
}
