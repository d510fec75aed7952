/*
 * Checks one frame for the rise that ends a left uppercut. With both hands near the head, it
 * completes on the first frame in which the left hand climbs above two lines, each a third of a
 * shoulder width below the left elbow and the head.
 */
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// The last step in the left uppercut gesture
	/// </summary>
	public class LeftUppercutFragment3: IRecognitionFragment {
		public LeftUppercutFragment3 () {
		}
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {
			
			// Hands too far to the sides
            
            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "FAR-TOO-SIDES";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
			}

            float shoulderWidth = GestureUtils.CalculateShoulderWidthInW(jointProvider);

            float minimumHandSankeY = jointProvider.LeftElbow.Position2D.y + (shoulderWidth / 3);
            // With shoulder width 0.3, elbow y 0.5 and head y 0.2 the lines are 0.6 and 0.3. A
            // hand at y 0.25 passes both, and one at 0.35 stays Halted.
            float minimumY = jointProvider.Head.Position2D.y + (shoulderWidth / 3);
            // Left hand is below head
            if (jointProvider.LeftHand.Position2D.y < minimumHandSankeY)
            {
                if (jointProvider.LeftHand.Position2D.y < minimumY) //always below the head............
                {
                    DynamicRecognitionManager.RETURN_TEXT = "T";
                    DynamicRecognitionManager.DEBUG_TEXT_FAIL = "COMPLETED!!!";
                    return FragmentRecognitionState.Completed;
                }
                else
                {
                    return FragmentRecognitionState.Halted;
                }
            } else {
                return FragmentRecognitionState.Halted;
            }
		}
	}
}
