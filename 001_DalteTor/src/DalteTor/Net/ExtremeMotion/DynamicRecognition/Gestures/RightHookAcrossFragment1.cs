/*
 * First stage of a right hook across. It fails while the left hand is above the head (smaller y)
 * or the hands are not close to the head per GestureUtils. It completes once the right elbow has
 * stayed right of the head for 0.1 s of accumulated frame time.
 */
namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    public class RightHookAcrossFragment1 : IRecognitionFragment
    {
        private readonly RepeatedActionChecker repeatedActionChecker = new RepeatedActionChecker(0.1f);
        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            if (jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y) // If true then hand must not be above head-level
            {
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

            if (jointProvider.RightElbow.Position2D.x > jointProvider.Head.Position2D.x) // If true then Elbow must be to the right side of head
            {
                // Only the two failure paths clear the timer, so halted frames keep the time
                // gathered so far.
                if (repeatedActionChecker.IncrementAndTestIsEnough())
                {
                    return FragmentRecognitionState.Completed;
                }
                return FragmentRecognitionState.Halted;
            }
            return FragmentRecognitionState.Halted;
        }
    }
}
