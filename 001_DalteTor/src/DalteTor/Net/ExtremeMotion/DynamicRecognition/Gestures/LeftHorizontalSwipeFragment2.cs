using UnityEngine;
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// A recognition fragment for completing the swipe horizontal gesture (from right to left)
	/// </summary>
	public class LeftHorizontalSwipeFragment2: LeftHorizontalSwipeFragmentBase {
		public LeftHorizontalSwipeFragment2 (LeftHorizontalSwipeData data): base(data) {
		}
		protected override FragmentRecognitionState OnEvaluate(SkeletonJointProvider jointProvider) {
			// Is left hand too far up or down from where the swipe started
			float cutLine = (jointProvider.HipCenter.Position2D.y - jointProvider.ShoulderCenter.Position2D.y) / 2;
			
			if (jointProvider.LeftHand.Position2D.y > data.previousLeftHandPosition.y + cutLine ||
					jointProvider.LeftHand.Position2D.y < data.previousLeftHandPosition.y - cutLine) {
				return FragmentRecognitionState.Halted;
			} else if (Mathf.Abs(jointProvider.LeftShoulder.Position2D.x - jointProvider.LeftHand.Position2D.x) < 0.05f) {
				return FragmentRecognitionState.Completed;
			} else {
				return FragmentRecognitionState.Halted;
			}
		}
	}
}
