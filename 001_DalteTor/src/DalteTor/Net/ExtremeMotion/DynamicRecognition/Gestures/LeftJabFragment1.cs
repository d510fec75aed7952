/*
 * Checks one frame for the jab guard: right hand below the head, both hands near the head, left
 * hand below the head, and the left forearm held upright. It completes on the first frame that
 * passes, with no hold count.
 */
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// An standby fragment for jab
	/// </summary>
	public class LeftJabFragment1: IRecognitionFragment {
		/// <summary>
		/// Expected forearm length, compared directly against differences of Position2D y values.
		/// </summary>
		public float ForearmLength;
		public LeftJabFragment1(float forearmLength) {
			ForearmLength = forearmLength;
		}
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {
			// Right hand above head
			if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y) {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "ABOVE-HEAD";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }
			
			//both hands should be close to the head
			if(!GestureUtils.areBothHandCloseToHeadInW(jointProvider)){
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "TOO-FAR-TOO-THE=SIDE";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
			}
			
			// Left hand is above head
			if (jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y) {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "POSE-STARTS-BELOW-HEAD";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
			}
			// Left forearm is quite vertical
			if (jointProvider.LeftElbow.Position2D.y - jointProvider.LeftHand.Position2D.y > ForearmLength * 0.9) {
				// The hand must sit above the elbow by more than 90% of ForearmLength. With
				// ForearmLength 0.2 the gap must exceed 0.18, so elbow y 0.5 and hand y 0.3 (gap
				// 0.2) completes.
				return FragmentRecognitionState.Completed;
			} else {
				return FragmentRecognitionState.Halted;
			}
		}
	}
}
