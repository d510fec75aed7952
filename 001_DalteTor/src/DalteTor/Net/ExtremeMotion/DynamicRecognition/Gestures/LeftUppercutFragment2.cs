/*
 * Checks one frame for the dropped left hand before an uppercut. Both hands must be near the head,
 * and the left hand must be below the left elbow and below a line a third of a shoulder width
 * under the shoulder centre, held until the checker says enough.
 */
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
	/// <summary>
	/// A recognition fragment for the left uppercut gesture
	/// </summary>
	public class LeftUppercutFragment2: IRecognitionFragment
    {
        /// <summary>
        /// Restarted on every frame that misses a test.
        /// </summary>
        private RepeatedActionChecker checker = new RepeatedActionChecker(0.06f);
        public LeftUppercutFragment2 () {
        }
		public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {

            //both hands should be close to the head
            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                checker.Init();
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            float shoulderWidth = GestureUtils.CalculateShoulderWidthInW(jointProvider);

            // With shoulder width 0.3 and shoulder centre y 0.3 the line is 0.4, so a hand at y
            // 0.45 counts and one at 0.35 restarts the count.
            float minimumHandSankeY = jointProvider.ShoulderCenter.Position2D.y + (shoulderWidth/3);
            // Left hand is low
            if (jointProvider.LeftHand.Position2D.y > jointProvider.LeftElbow.Position2D.y)
            {
                if (jointProvider.LeftHand.Position2D.y > minimumHandSankeY) {
                    if (checker.IncrementAndTestIsEnough()) { return FragmentRecognitionState.Completed; }
                    else { return FragmentRecognitionState.Halted; }
                }
                else
                {
                    checker.Init();
                    return FragmentRecognitionState.Halted;
                }
            } else {
                checker.Init();
                return FragmentRecognitionState.Halted;
            }
		}
	}
}
