using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// Second stage of the right dodge. The head and right shoulder are captured on the first call
    /// of each attempt and stay fixed until the attempt fails, completes or times out.
    /// </summary>
    public class RightDodgeFragment2 : IRecognitionFragment
    {
        private readonly RepeatedActionChecker repeatedActionChecker = new RepeatedActionChecker(0.1f);

        private bool isHeadPositionSaved = false;
        private Vector3 headSavedStartPosition = Vector3.zero;
        private Vector3 shoulderRightSavedStartPosition = Vector3.zero;

        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            // The flag is cleared on every Failed and Completed return and by Reset, so the next
            // attempt captures fresh start positions.
            if (!isHeadPositionSaved)
            {
                isHeadPositionSaved = true;
                headSavedStartPosition = jointProvider.Head.Position2D;
                shoulderRightSavedStartPosition = jointProvider.RightShoulder.Position2D;
            }

            // Smaller y is higher in this frame, so either hand rising above the head fails the
            // dodge.
            if (jointProvider.RightHand.Position2D.y < jointProvider.Head.Position2D.y
                || jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y)
            {
                repeatedActionChecker.Init();

                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "RIGHT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                isHeadPositionSaved = false;
                return FragmentRecognitionState.Failed;
            }

            // Fails only when both hands are below the hip center. One low hand is still allowed.
            if (jointProvider.LeftHand.Position2D.y > jointProvider.HipCenter.Position2D.y
               && jointProvider.RightHand.Position2D.y > jointProvider.HipCenter.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "LEFT-HAND-TO-LOW";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                isHeadPositionSaved = false;
                return FragmentRecognitionState.Failed;
            }

            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                isHeadPositionSaved = false;
                return FragmentRecognitionState.Failed;
            }

            // The head has moved up (smaller y) and to the right of the saved right shoulder.
            if (jointProvider.Head.Position2D.y < headSavedStartPosition.y
                && jointProvider.Head.Position2D.x > shoulderRightSavedStartPosition.x)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "DODGE TO THE RIGHT!";
                DynamicRecognitionManager.RETURN_TEXT = "T";
                if (repeatedActionChecker.IncrementAndTestIsEnough())
                {
                    isHeadPositionSaved = false;
                    return FragmentRecognitionState.Completed;
                }
                return FragmentRecognitionState.Halted;
            }

            // The hold count is not reset here, so time held on earlier frames of this attempt
            // still counts.
            DynamicRecognitionManager.DEBUG_TEXT_FAIL = "FRAGMENT 2 JUST WAITING";
            return FragmentRecognitionState.Halted;
        }

        public void Reset()
        {
            repeatedActionChecker.Init();
            isHeadPositionSaved = false;
        }
    }
}
