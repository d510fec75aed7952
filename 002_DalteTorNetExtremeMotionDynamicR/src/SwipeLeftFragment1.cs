using System;
using DalteTor.Net.ExtremeMotion.Data;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// First stage of a swipe left made with the right hand; mirrors the swipe right stage, with
    /// the offset added to the right shoulder X instead of subtracted.
    /// </summary>
    public class SwipeLeftFragment1 : IRecognitionFragment
    {
        // previous tracking state, used to know if skeleton joints have become available
        private TrackingState m_PreviousState;
        // the length of the arm, used to calculate the offset
        private float m_ArmLength;

        // for documenation purposes, see IRecognitionFragment
        public FragmentRecognitionState Evaluate(Skeleton skeleton)
        {
            // if joints become visible, calculate arm length
            if (TrackingState.NotTracked.Equals(m_PreviousState) && TrackingState.Tracked.Equals(skeleton.TrackingState))
            {
                // Measured only when tracking goes from NotTracked to Tracked; until then
                // m_ArmLength is zero and the hand only has to pass the right shoulder.
                calculateArmLength(skeleton);
            }
            // Must follow the transition check, or the change from untracked to tracked would
            // never be seen.
            m_PreviousState = skeleton.TrackingState;

            // no joints available ? pass to next fragment until joints become visible
            if (!TrackingState.Tracked.Equals(skeleton.TrackingState))
            {
                // While untracked the joints are not read and the stage stays Incorrect.
                return FragmentRecognitionState.Incorrect;
            }

            // if right arm is not too high
            if (skeleton.Joints.HandRight.skeletonPoint.Y < skeleton.Joints.Head.skeletonPoint.Y)
            {
                // if right arm is not too low
                if (skeleton.Joints.HandRight.skeletonPoint.Y > skeleton.Joints.HipCenter.skeletonPoint.Y)
                {
                    // if right arm is outside right shoulder + offset
                    if (skeleton.Joints.HandRight.skeletonPoint.X > skeleton.Joints.ShoulderRight.skeletonPoint.X + m_ArmLength)
                    {
                        //...then correct
                        return FragmentRecognitionState.Correct;
                    }
                    else
                    {
                        //... as we missed this, return what we know
                        return FragmentRecognitionState.Progress;
                    }
                }
            }
            // if something was incorrect, fail
            return FragmentRecognitionState.Incorrect;
        }

        // calculate the length of the arm, a in a^2 + b^2 = c^2 for 3D space
        private void calculateArmLength(Skeleton skeleton)
        {
            // calculate upper arm length
            float upperArmDistance = calcDistance(skeleton.Joints.ShoulderRight, skeleton.Joints.ElbowRight);
            // plus lower arm length
            float lowerArmDistance = calcDistance(skeleton.Joints.ElbowRight, skeleton.Joints.HandRight);
            // just scale it back to about 35%
            m_ArmLength = (upperArmDistance + lowerArmDistance) * 0.35f;
        }

        // utility, straightforward copy of Pythagoras
        private float calcDistance(Joint joint1, Joint joint2)
        {
            // Example: 0.28 + 0.32 = 0.6 times 0.35 gives 0.21, so the hand must be 0.21 right of
            // the right shoulder in X.
            float x = joint1.skeletonPoint.X - joint2.skeletonPoint.X;
            float y = joint1.skeletonPoint.Y - joint2.skeletonPoint.Y;
            float z = joint1.skeletonPoint.Z - joint2.skeletonPoint.Z;

            // Euclidean distance in 3D; never negative.
            return (float)Math.Sqrt((x * x + y * y + z * z));
        }
    }
}
