/*
 * First stage of a right jab, with no stored state or timer. It fails when the left or right hand
 * is above the head (smaller y) or the hands are not close to the head. It completes on the first
 * call where the right hand sits above the elbow by more than 80% of ForearmLength.
 */
namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    public class RightJabFragment1 : IRecognitionFragment
    {
        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            if (jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "ABOVE-HEAD";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "TOO-FAR-TOO-THE-SIDE";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "POSE-STARTS-BELOW-HEAD";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            // Example: a ForearmLength of 50 needs a gap over 40; elbow y 200 with hand y 155
            // gives 45 and completes.
            if (jointProvider.RightElbow.Position2D.y - jointProvider.RightHand.Position2D.y > ForearmLength * 0.8)
            {
                return FragmentRecognitionState.Completed;
            }
            return FragmentRecognitionState.Halted;
        }

        public float ForearmLength;
        
        public RightJabFragment1(float forearmLength)
        {
            ForearmLength = forearmLength;
        }
    }
}
