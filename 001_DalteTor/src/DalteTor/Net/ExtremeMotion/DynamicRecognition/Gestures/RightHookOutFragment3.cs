/*
 * Final stage of a right hook out, with no timer or stored state. It fails while the left hand is
 * above the head and completes on the first call where the right hand is back near the right
 * shoulder.
 */
namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    public class RightHookOutFragment3 : IRecognitionFragment
    {
        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            if (jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "2- LEFT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            float shoulderDistance = GestureUtils.CalculateShoulderWidthInW(jointProvider);

            // Example: shoulder x 300 and width 80 give a limit of 320, so hand x 315 completes.
            if (jointProvider.RightHand.Position2D.x < jointProvider.RightShoulder.Position2D.x + (shoulderDistance / 4)) // The right hand x must return within a quarter shoulder width of the right shoulder to complete fragment 3
            {
                DynamicRecognitionManager.RETURN_TEXT = "T";
                return FragmentRecognitionState.Completed;
            }
            return FragmentRecognitionState.Halted;
        }
    }
}
