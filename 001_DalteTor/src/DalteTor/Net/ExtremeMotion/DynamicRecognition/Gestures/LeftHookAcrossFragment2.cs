/*
 * Checks one frame for the strike of a left hook across. Both hands must stay at or below head
 * height and the left hand above the hip. The left hand must be right of both the left elbow and
 * the head, with the forearm nearly level. Consecutive qualifying frames are counted, any other
 * frame restarts the count, and Completed is returned once the checker reports enough.
 */
using System;
using UnityEngine;
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// Let's put a fist in his face!
	/// </summary>
	public class LeftHookAcrossFragment2: IRecognitionFragment {
		
        private bool isHeadPositionSaved = false;
		private float headSavedStartPosition = 0;
        //repeated action checker
        private RepeatedActionChecker repeatedActionChecker=new RepeatedActionChecker(0.05f);
		public LeftHookAcrossFragment2 () {
        }
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {
			
            if (!isHeadPositionSaved)
            {
                isHeadPositionSaved = true;
                //save the initial
				headSavedStartPosition = jointProvider.Head.Position2D.x;
			}
			// Hand positions are read once here and reused by every test below.
			Vector2 rightHandPosition = jointProvider.RightHand.Position2D;
			Vector2 leftHandPosition = jointProvider.LeftHand.Position2D;
			// Right hand is above head
			if (rightHandPosition.y < jointProvider.Head.Position2D.y) {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "RIGHT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                isHeadPositionSaved = false;
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
			} else  if (leftHandPosition.y < jointProvider.Head.Position2D.y) {
                // Reached only when the right hand is not above the head, so a frame with both
                // hands high reports the right hand.
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "LEFT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                isHeadPositionSaved = false;
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
			}
			// Left hand is far lower body
		    if (leftHandPosition.y > jointProvider.HipCenter.Position2D.y) {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "LEFT-HAND-TO-LOW";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                isHeadPositionSaved = false;
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
			}
			
			// The vertical gap between left hand and elbow is compared below against 0.15 of the
			// shoulder width. With shoulders at x 0.40 and 0.60 the limit is 0.03, so hand y 0.50
			// with elbow y 0.52 (gap 0.02) counts as level.
			float distanceYLeftElbowHand = Math.Abs(leftHandPosition.y - jointProvider.LeftElbow.Position2D.y);
			// Left hand is further right than left joint (to throw the hook)
		    if (leftHandPosition.x > jointProvider.LeftElbow.Position2D.x) {
				// Left hand is furthest right than head
                if (leftHandPosition.x > jointProvider.Head.Position2D.x)
                {
					// left arm is quite horizontal (must be at right angle)
                    if (distanceYLeftElbowHand < (0.15f * GestureUtils.CalculateShoulderWidthInW(jointProvider))) 
                    {
                        if (repeatedActionChecker.IncrementAndTestIsEnough()) 
                        {
                            DynamicRecognitionManager.DEBUG_TEXT_FAIL = "BOXING HOOK DETECTED! QUICK AND IN THE BODY";
                            isHeadPositionSaved = false;
                            return FragmentRecognitionState.Completed; 
						}
						else 
						{
							return FragmentRecognitionState.Halted; 
						}
					} 
				}
			}
            // Any frame that misses one of the three nested tests lands here and restarts the
            // count.
            repeatedActionChecker.Init();
			return FragmentRecognitionState.Halted;
			
		}
	}
}
