/*
 * Second stage of a right hook across. It fails when either hand is above the head (smaller y) or
 * the right hand is below the hip center. It completes once the right hand has stayed left of both
 * the right elbow and the head, roughly level with the elbow, for 0.05 s of accumulated frame
 * time. Any frame outside that pose clears the timer, so the time must build up without a break.
 * Each failure or completion also clears the saved-head flag, so the next attempt captures the
 * head again.
 */
using System;
using UnityEngine;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    public class RightHookAcrossFragment2 : IRecognitionFragment
    {
        private readonly RepeatedActionChecker repeatedActionChecker = new RepeatedActionChecker(0.05f);

        private float headSavedStartPosition;
        private bool isHeadPositionSaved;
        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            if (!isHeadPositionSaved)
            {
                isHeadPositionSaved = true;
                headSavedStartPosition = jointProvider.Head.Position2D.x;
            }

            Vector2 posRight = jointProvider.RightHand.Position2D;
            Vector2 posLeft = jointProvider.LeftHand.Position2D;
            if (posLeft.y < jointProvider.Head.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "LEFT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                isHeadPositionSaved = false;
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
            }

            if (posRight.y < jointProvider.Head.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "RIGHT-HAND-TO-HIGH";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                isHeadPositionSaved = false;
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
            }

            if (posRight.y > jointProvider.HipCenter.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "RIGHT-HAND-TO-LOW";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                isHeadPositionSaved = false;
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
            }

            // Vertical gap between the right hand and the right elbow. Example: with a shoulder
            // width of 100 the level test below passes while this gap is under 15, so hand y 210
            // against elbow y 200 (gap 10) qualifies.
            float differenceInAbsoluteElbowAndHandEditedY = Math.Abs(posRight.y - jointProvider.RightElbow.Position2D.y);

            // The right hand must be to the left of the right elbow
            if (posRight.x < jointProvider.RightElbow.Position2D.x)
            {
                // The right hand must be to the left of the head and level with the elbow
                if (posRight.x < jointProvider.Head.Position2D.x
                    && differenceInAbsoluteElbowAndHandEditedY < 0.15f * GestureUtils.CalculateShoulderWidthInW(jointProvider))
                {
                    if (repeatedActionChecker.IncrementAndTestIsEnough())
                    {
                        DynamicRecognitionManager.DEBUG_TEXT_FAIL = "BOXING HOOK DETECTED! QUICK AND IN THE BODY";
                        isHeadPositionSaved = false;
                        return FragmentRecognitionState.Completed;
                    }
                    return FragmentRecognitionState.Halted;
                }
            }
            // Reached by every frame that misses the pose, including one where the hand is right
            // of the elbow.
            repeatedActionChecker.Init();
            return FragmentRecognitionState.Halted;
        }
    }
}
