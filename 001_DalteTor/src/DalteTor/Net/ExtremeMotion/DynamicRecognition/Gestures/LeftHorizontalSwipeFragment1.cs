using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// A recognition fragment for swiping the hand from right to left
	/// </summary>
	public class LeftHorizontalSwipeFragment1: LeftHorizontalSwipeFragmentBase {
		public LeftHorizontalSwipeFragment1 (LeftHorizontalSwipeData data): base(data) {
		}
		protected override FragmentRecognitionState OnEvaluate(SkeletonJointProvider jointProvider) {
			// Is left hand further right than left elbow?
			if (jointProvider.LeftHand.Position2D.x > jointProvider.LeftElbow.Position2D.x) {
				// Fails when the hand is right of the elbow.
				return FragmentRecognitionState.Failed;
			}
			
			float shoulderWidth = GestureUtils.CalculateShoulderWidthInW(jointProvider);
			
			// Is left hand further left than left shoulder?
			if (jointProvider.LeftHand.Position2D.x < jointProvider.LeftShoulder.Position2D.x - shoulderWidth * 0.75f) {
				// The start position is saved before completing so the next fragment can limit
				// vertical drift against it.
				data.previousLeftHandPosition = jointProvider.LeftHand.Position2D;
				return FragmentRecognitionState.Completed;
			}
			return FragmentRecognitionState.Halted;
		}
	}
}
