using System;
using DalteTor.Net.ExtremeMotion.Data;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// Second stage: the left hand must lie between the two shoulders in X, below the head.
    /// </summary>
    public class SwipeRightSegment2 : IRecognitionFragment
    {
        /// <summary>
        /// A hand still below the head but outside the shoulder band gives Progress, not Incorrect,
        /// so the gesture can keep going while the hand travels.
        /// </summary>
        public FragmentRecognitionState Evaluate(Skeleton skeleton)
        {
            // if left arm is not too high
            if (skeleton.Joints.HandLeft.skeletonPoint.Y < skeleton.Joints.Head.skeletonPoint.Y)
            {
                // if left hand is in right part of shoulders
                if (skeleton.Joints.HandLeft.skeletonPoint.X < skeleton.Joints.ShoulderRight.skeletonPoint.X)
                {
                    // hand in front of left shoulder
                    if (skeleton.Joints.HandLeft.skeletonPoint.X > skeleton.Joints.ShoulderLeft.skeletonPoint.X)
                    {
                        // don't care about distance
                        return FragmentRecognitionState.Correct;
                    }
                }

                // as we missed this, return what we know
                return FragmentRecognitionState.Progress;
            }

            // if something was incorrect, fail
            return FragmentRecognitionState.Incorrect;
        }
    }
}
