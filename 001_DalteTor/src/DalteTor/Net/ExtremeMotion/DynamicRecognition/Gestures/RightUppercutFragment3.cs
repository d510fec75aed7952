namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// Final stage of the uppercut. It completes on the first frame the hand rises high, with no
    /// hold.
    /// </summary>
    public class RightUppercutFragment3 : IRecognitionFragment
    {
        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "FAR-TOO-SIDES";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            float shoulderDistance = GestureUtils.CalculateShoulderWidthInW(jointProvider);
            // Example: with the head at y 100 and a width of 90, the hand passes the head test at
            // y < 130, slightly below head level.
            if (jointProvider.RightHand.Position2D.y < jointProvider.RightElbow.Position2D.y + (shoulderDistance / 3) // If true then Right hand must be above the elbow plus 1/3 of shoulder distance
                && jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y + (shoulderDistance / 3)) // If true then Right hand must be above the head plus 1/3 of shoulder distance
            {
                DynamicRecognitionManager.RETURN_TEXT = "T";
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "COMPLETED!!!";
                return FragmentRecognitionState.Completed;
            }
            return FragmentRecognitionState.Halted;
        }
    }
}
