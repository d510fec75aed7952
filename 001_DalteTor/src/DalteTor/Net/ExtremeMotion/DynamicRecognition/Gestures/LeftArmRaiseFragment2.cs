using UnityEngine;
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// A recognition fragment for holding the left hand up above the head
	/// </summary>
	public class LeftArmRaiseFragment2: IRecognitionFragment {
    
        private RepeatedActionChecker repeatActionChecker = new RepeatedActionChecker(0.1f);

		public LeftArmRaiseFragment2 () {
		}
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {
			
			// Left hand must stay further left than left shoulder
			// Every failure or break in the pose calls Init so the hold count starts over next
			// time.
			if (jointProvider.LeftHand.Position2D.x > jointProvider.LeftShoulder.Position2D.x) {
                repeatActionChecker.Init();
				return FragmentRecognitionState.Failed;
			}
			// Left hand is far lower body
			if (jointProvider.LeftHand.Position2D.y > jointProvider.HipCenter.Position2D.y) {
                repeatActionChecker.Init();
				return FragmentRecognitionState.Failed;
			}
			// Left hand is up
			if (jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y) {
                // The hand must stay above the head until the checker says it has been held long
                // enough; each frame only increments it.
                if (repeatActionChecker.IncrementAndTestIsEnough()) { return FragmentRecognitionState.Completed; }
                else { return FragmentRecognitionState.Halted; }
			} else {
                repeatActionChecker.Init();
				return FragmentRecognitionState.Halted;
			}
		}
	}
}
