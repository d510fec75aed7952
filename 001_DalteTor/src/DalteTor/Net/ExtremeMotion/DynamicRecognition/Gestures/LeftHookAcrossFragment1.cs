/*
 * Checks one frame for the opening of a left hook across. The right hand stays below the head,
 * both hands stay near the head, and the left elbow must sit left of the head for enough frames
 * before Completed is returned.
 */
using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
    /// <summary>
    /// A recognition fragment to dectect a hook-across --> boxing
    /// </summary>
    public class LeftHookAcrossFragment1: IRecognitionFragment {
        /// <summary>
        /// Init runs only on the two fail paths.
        /// </summary>
        private RepeatedActionChecker repeatedActionChecker = new RepeatedActionChecker(0.1f);
        public LeftHookAcrossFragment1 () {
        }

        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider) {
            // Right hand is above head
            if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y) {
                repeatedActionChecker.Init();
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                repeatedActionChecker.Init();
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }
            

            // Left elbow is closer to head
            if (jointProvider.LeftElbow.Position2D.x < jointProvider.Head.Position2D.x) {
                // Each frame with the elbow left of the head adds to the count. Frames where it is
                // not return Halted without Init, so the count is kept rather than restarted.
                if (repeatedActionChecker.IncrementAndTestIsEnough()) { return FragmentRecognitionState.Completed; }
                else { return FragmentRecognitionState.Halted; }
            } else {
                // Otherwise
                return FragmentRecognitionState.Halted;
            }
        }
    }
}
