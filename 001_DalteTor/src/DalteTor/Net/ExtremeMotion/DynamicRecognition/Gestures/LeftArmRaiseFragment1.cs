using UnityEngine;
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// A recognition fragment for the start of the left arm raise gesture
	/// </summary>
	public class LeftArmRaiseFragment1: IRecognitionFragment {
		public LeftArmRaiseFragment1 () {
		}
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {
			// A left hand to the right of the shoulder center ends the gesture at once.
			if (jointProvider.LeftHand.Position2D.x > jointProvider.ShoulderCenter.Position2D.x) {
				return FragmentRecognitionState.Failed;
			}
			// Screen y grows downward, so a greater y means the hand is lower than the shoulder
			// center.
			if (jointProvider.LeftHand.Position2D.y > jointProvider.ShoulderCenter.Position2D.y) {
				return FragmentRecognitionState.Completed;
			}
			return FragmentRecognitionState.Halted;
		}
	}
}
