/*
 * First stage of a right uppercut, with no stored state or timer. It fails when the hands are not
 * close to the head. On the first call where the right hand is below the right shoulder (larger
 * y), it clears the debug text and completes.
 */
namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    public class RightUppercutFragment1 : IRecognitionFragment
    {
        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            if (jointProvider.RightHand.Position2D.y > jointProvider.RightShoulder.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = string.Empty;
                return FragmentRecognitionState.Completed;
            }
            return FragmentRecognitionState.Halted;
        }
    }
}
