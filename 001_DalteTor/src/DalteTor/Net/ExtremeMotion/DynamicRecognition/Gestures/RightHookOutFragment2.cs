/*
 * Middle stage of a right hook out. It fails while the left hand is above the head or the right
 * hand rises too far above it. It completes once the right hand has stayed far enough right of the
 * right shoulder for 0.03 s of accumulated frame time, and any frame short of that clears the
 * timer.
 */
namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    public class RightHookOutFragment2 : IRecognitionFragment
    {
        private readonly RepeatedActionChecker repeatedActionChecker = new RepeatedActionChecker(0.03f);

        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            if (jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "1- LEFT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
            }

            float headCenterDistance = GestureUtils.CalcDistanceInPixels(jointProvider.Head, jointProvider.ShoulderCenter);
            // The right hand may go above the head by up to the head-to-shoulder-center distance.
            // Example: head y 100 and a distance of 40 fail only when hand y is under 60.
            if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y - headCenterDistance)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "1- RIGHT-HAND-TO-HIGH-";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
            }

            float shoulderDistance = GestureUtils.CalculateShoulderWidthInW(jointProvider);
            // Example: shoulder x 300 and width 80 put the limit at 360, so hand x 370 counts
            // toward the timer.
            if (jointProvider.RightShoulder.Position2D.x + shoulderDistance * 0.75 < jointProvider.RightHand.Position2D.x) // Shoulder - x must be smaller then hand position x value
            {
                if (repeatedActionChecker.IncrementAndTestIsEnough())
                {
                    return FragmentRecognitionState.Completed;
                }
                return FragmentRecognitionState.Halted;
            }
            repeatedActionChecker.Init();
            return FragmentRecognitionState.Halted;
        }
    }
}
