using UnityEngine;
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// Recognition fragment of the left dodge gesture from boxing
	/// </summary>
	public class LeftDodgeFragment2: IRecognitionFragment {
		
        private bool isHeadPositionSaved = false;
        //repeated action checker
        private RepeatedActionChecker repeatedActionChecker=new RepeatedActionChecker(0.1f);
        private Vector3 headSavedStartPosition = Vector3.zero;
        private Vector3 shoulderLeftSavedStartPosition = Vector3.zero;
		public LeftDodgeFragment2 () {
		}
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {
			
            // Start positions are taken on the first frame this fragment is evaluated, and again
            // after every fail, completion or time-out.
            if (!isHeadPositionSaved)
            {
                isHeadPositionSaved = true;
                //save the initial
                headSavedStartPosition = new Vector3(jointProvider.Head.Position2D.x, jointProvider.Head.Position2D.y, 0);
                shoulderLeftSavedStartPosition = new Vector3(jointProvider.LeftShoulder.Position2D.x, jointProvider.LeftShoulder.Position2D.y, 0);
                
            }
            //either hand is above the head
            if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y
				    || jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y) {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "RIGHT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                // Clearing the flag makes the next evaluation capture new start positions.
                isHeadPositionSaved = false;
				return FragmentRecognitionState.Failed;
			}
			
			// Left hand is far lower body
			if (jointProvider.LeftHand.Position2D.y > jointProvider.HipCenter.Position2D.y) {
				// Right hand is far lower body as well
				if (jointProvider.RightHand.Position2D.y > jointProvider.HipCenter.Position2D.y) {
                    DynamicRecognitionManager.DEBUG_TEXT_FAIL = "LEFT-HAND-TO-LOW";
                    DynamicRecognitionManager.RETURN_TEXT = "F";
                    repeatedActionChecker.Init();
                    isHeadPositionSaved = false;
					return FragmentRecognitionState.Failed;
				}
			}
			
            //both hands should be close to the head
            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                isHeadPositionSaved = false;
                return FragmentRecognitionState.Failed;
            }

            //finally.....let's see if the head has moved up (smaller y) and to the left
            if (jointProvider.Head.Position2D.y < headSavedStartPosition.y)
            {
                //and head is to the left of the left shoulder
                if (jointProvider.Head.Position2D.x < shoulderLeftSavedStartPosition.x)
                {
                    // Dodge detected!
                    DynamicRecognitionManager.DEBUG_TEXT_FAIL = "DODGE TO THE LEFT!";
                    DynamicRecognitionManager.RETURN_TEXT = "T";
                    // The checker is only reset on failure, so the hold count can carry over
                    // frames that left this pose.
                    if(repeatedActionChecker.IncrementAndTestIsEnough())
                    {
                        isHeadPositionSaved = false;
                        return FragmentRecognitionState.Completed;
                    }
                    else
                    {
                        return FragmentRecognitionState.Halted;
                    }
                }
            }

          
            DynamicRecognitionManager.DEBUG_TEXT_FAIL = "FRAGMENT 2 JUST WAITING";
            // Falling through does not reset the checker or the saved start positions.
            return FragmentRecognitionState.Halted;

		}
        public void Reset()
        {
            repeatedActionChecker.Init();
            isHeadPositionSaved = false;
        }
	}
}
