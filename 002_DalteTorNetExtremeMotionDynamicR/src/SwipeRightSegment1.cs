using System;
using DalteTor.Net.ExtremeMotion.Data;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// First stage of a swipe right made with the left hand. Arm length is measured only on the
    /// frame where tracking goes from NotTracked to Tracked, so it keeps that value until tracking
    /// is lost and found again.
    /// </summary>
    public class SwipeRightSegment1 : IRecognitionFragment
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
                // Before any such transition m_ArmLength is zero, so the hand only has to pass the
                // left shoulder.
                calculateArmLength(skeleton);
            }
            // Stored after the check so the next frame compares against this one; swapping the
            // order would never see a transition.
            m_PreviousState = skeleton.TrackingState;

            // no joints ? pass to next fragment until joints become visible
            if (!TrackingState.Tracked.Equals(skeleton.TrackingState))
            {
                // Joint positions are not read when untracked, since they would not describe a
                // real pose.
                return FragmentRecognitionState.Incorrect;
            }

            // if left arm is not too high
            if (skeleton.Joints.HandLeft.skeletonPoint.Y < skeleton.Joints.Head.skeletonPoint.Y)
            {
                // if left arm is not too low
                if (skeleton.Joints.HandLeft.skeletonPoint.Y > skeleton.Joints.HipCenter.skeletonPoint.Y)
                {
                    // if left arm is outside left shoulder + offset
                    if (skeleton.Joints.HandLeft.skeletonPoint.X < skeleton.Joints.ShoulderLeft.skeletonPoint.X - m_ArmLength)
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
            float upperArmDistance = calcDistance(skeleton.Joints.ShoulderLeft, skeleton.Joints.ElbowLeft);
            // plus lower arm length
            float lowerArmDistance = calcDistance(skeleton.Joints.ElbowLeft, skeleton.Joints.HandLeft);
            // just scale it back to about 35%
            m_ArmLength = (upperArmDistance + lowerArmDistance) * 0.35f;
        }

        // utility, straightforward copy of Pythagoras
        private float calcDistance(Joint joint1, Joint joint2)
        {
            // Example: upper arm 0.3 and forearm 0.3 give an offset of (0.3 + 0.3) * 0.35 = 0.21,
            // so the hand must sit 0.21 left of the shoulder in X.
            float x = joint1.skeletonPoint.X - joint2.skeletonPoint.X;
            float y = joint1.skeletonPoint.Y - joint2.skeletonPoint.Y;
            float z = joint1.skeletonPoint.Z - joint2.skeletonPoint.Z;

            // Plain 3D Euclidean distance; always zero or more.
            return (float)Math.Sqrt((x * x + y * y + z * z));
        }
    }
}
