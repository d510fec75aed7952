namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// Second stage of the uppercut. The hand has to stay low, below the elbow and the shoulder
    /// line, for 0.06 s.
    /// </summary>
    public class RightUppercutFragment2 : IRecognitionFragment
    {
        private readonly RepeatedActionChecker checker = new RepeatedActionChecker(0.06f);

        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                checker.Init();
                DynamicRecognitionManager.RETURN_TEXT = "F";
                return FragmentRecognitionState.Failed;
            }

            float shoulderDistance = GestureUtils.CalculateShoulderWidthInW(jointProvider);
            // Example: with the shoulder center at y 200 and a width of 90, the hand needs y >
            // 230.
            if (jointProvider.RightHand.Position2D.y > jointProvider.RightElbow.Position2D.y
                // If true then Right hand y must be bigger then elbow y
                && jointProvider.RightHand.Position2D.y > jointProvider.ShoulderCenter.Position2D.y + shoulderDistance / 3) // If true then hand y must be bigger then shoulder center y
                                                                                  // plus 1/3 of shoulder distance.
            {
                if (checker.IncrementAndTestIsEnough())
                {
                    return FragmentRecognitionState.Completed;
                }
                return FragmentRecognitionState.Halted;
            }

            // A frame that misses the low pose restarts the hold.
            checker.Init();
            return FragmentRecognitionState.Halted;
        }
    }
}
