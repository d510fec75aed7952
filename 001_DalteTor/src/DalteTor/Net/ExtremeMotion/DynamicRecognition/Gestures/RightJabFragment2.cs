/*
 * Second stage of a right jab. It fails when the left hand is above the head, the hands are not
 * close to the head, or the right hand is below the midpoint between shoulder center and hip
 * center. Two poses can complete it: the hand tucked near the elbow with the elbow at shoulder
 * height, or the hand above an elbow that is itself above the head. Both poses add to one 0.05 s
 * timer, and a frame matching neither clears the timer and halts.
 */
using System;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    public class RightJabFragment2 : IRecognitionFragment
    {
        private readonly RepeatedActionChecker repeatedActionChecker = new RepeatedActionChecker(0.05f);
        
        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            if (jointProvider.LeftHand.Position2D.y < jointProvider.Head.Position2D.y)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "ABOVE-HEAD";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
            }

            if (!GestureUtils.areBothHandCloseToHeadInW(jointProvider))
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "TOO-FAR-SIDE";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
            }

            // Example: shoulder center y 200 and hip center y 400 put the limit at 300, so hand y
            // 310 fails.
            if (jointProvider.RightHand.Position2D.y > (jointProvider.ShoulderCenter.Position2D.y + jointProvider.HipCenter.Position2D.y) * 0.5f)
            {
                DynamicRecognitionManager.DEBUG_TEXT_FAIL = "HAND-TO-LOW";
                DynamicRecognitionManager.RETURN_TEXT = "F";
                repeatedActionChecker.Init();
                return FragmentRecognitionState.Failed;
            }

            // Tolerance for the hand-to-elbow box, scaled by the current shoulder width.
            float closeShoulderConstantInW = DynamicRecognitionManager.CLOSE_SHOULDER_CONSTANT * GestureUtils.CalculateShoulderWidthInW(jointProvider);

            float differenceInAbsoluteElbowAndHandEditedY = Math.Abs(jointProvider.RightHand.Position2D.y - jointProvider.RightElbow.Position2D.y);
            float differenceInAbsoluteElbowAndHandEditedX = Math.Abs(jointProvider.RightHand.Position2D.x - jointProvider.RightElbow.Position2D.x);

            // The hand must lie within the tolerance of the elbow on both axes. If it does but the
            // elbow is not near shoulder height, control falls through to the raised-elbow test
            // below.
            if (differenceInAbsoluteElbowAndHandEditedY <= closeShoulderConstantInW
                && differenceInAbsoluteElbowAndHandEditedX <= closeShoulderConstantInW)
            {
                // shoulders are almost in the same horizintal plane, but if one hand is found witn the same x position any y difference will give a falls negative which is wrong so we ignore for atleast some time.
                if (MathUtil.Approx(jointProvider.RightElbow.Position2D.y, jointProvider.RightShoulder.Position2D.y, GestureUtils.CalculateShoulderWidthInW(jointProvider) * 0.4f))
                {
                    // Reached only when MathUtil.Approx accepted the elbow and shoulder y within
                    // 0.4 shoulder widths.
                    if (repeatedActionChecker.IncrementAndTestIsEnough())
                    {
                        DynamicRecognitionManager.DEBUG_TEXT_FAIL = "GOOD JAB !!!!!!!!!  GOOD JAB  !!!!!!!!!!very close together";
                        DynamicRecognitionManager.RETURN_TEXT = "T";
                        return FragmentRecognitionState.Completed;
                    }
                    
                    return FragmentRecognitionState.Halted;
                }
            }

            // avoid high uppercut
            if (jointProvider.RightHand.Position2D.y < jointProvider.RightElbow.Position2D.y)
            {
                // Both conditions hold only when the hand is above the elbow and the elbow is
                // above the head; anything else ends at the reset below.
                if (jointProvider.RightElbow.Position2D.y < jointProvider.Head.Position2D.y)
                {
                    if (repeatedActionChecker.IncrementAndTestIsEnough())
                    {
                        DynamicRecognitionManager.DEBUG_TEXT_FAIL = "GOOD JAB !!!!!!!!!  GOOD JAB  !!!!!!!!!! High Jab!";
                        DynamicRecognitionManager.RETURN_TEXT = "T";
                        return FragmentRecognitionState.Completed;
                    }
                    
                    return FragmentRecognitionState.Halted;
                }
            }
            repeatedActionChecker.Init();
            return FragmentRecognitionState.Halted;
        }
    }
}
