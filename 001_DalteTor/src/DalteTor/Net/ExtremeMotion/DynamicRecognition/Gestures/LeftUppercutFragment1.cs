using DalteTor.Net.ExtremeMotion.Api;
using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// A step in the left uppercut gesture
	/// </summary>
	public class LeftUppercutFragment1: IRecognitionFragment {
		public LeftUppercutFragment1 () {
		}
		
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {
			
			
            //both hands should be close to the head
			if(!GestureUtils.areBothHandCloseToHeadInW(jointProvider)){
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
			}
			
			// Left hand is low
			if (jointProvider.LeftHand.Position2D.y > jointProvider.LeftShoulder.Position2D.y) {
                
				return FragmentRecognitionState.Completed;
			} else {
				return FragmentRecognitionState.Halted;
			}
		}
	}
}
