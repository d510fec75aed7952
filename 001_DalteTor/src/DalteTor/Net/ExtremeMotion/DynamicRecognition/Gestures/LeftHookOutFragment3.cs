using DalteTor.Net.ExtremeMotion.Api;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures {
    /// <summary>
    /// Hook out is when left hand stays still and goes away on the left
    /// </summary>
    public class LeftHookOutFragment3 : IRecognitionFragment
    {

        public LeftHookOutFragment3() { }
        /// <summary>
        /// Evaluate the outward hook..move left hand across the left
        /// </summary>
        /// <param name="jointProvider"></param>
        /// <returns></returns>
        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            // Right hand is above head
            if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "2- RIGHT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            float shoulderWidth = GestureUtils.CalculateShoulderWidthInW(jointProvider);
            // Left hand has come back towards the left shoulder
            if (jointProvider.LeftHand.Position2D.x > jointProvider.LeftShoulder.Position2D.x - shoulderWidth / 4)
            {
				DynamicRecognitionManager.DEBUG_TEXT_FAIL = "OUT-HOOK-LEFT";
				DynamicRecognitionManager.RETURN_TEXT = "T";
                return FragmentRecognitionState.Completed;
            }
            else
            {
                return FragmentRecognitionState.Halted;
            }
        }
    }
}
