using System;
using DalteTor.Net.ExtremeMotion.Data;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// Second stage: the right hand must lie between the left and right shoulder in X, below the
    /// head.
    /// </summary>
    public class SwipeLeftFragment2 : IRecognitionFragment
    {
        /// <summary>
        /// Below the head but outside the shoulder band returns Progress, so the hand may still be
        /// on its way.
        /// </summary>
        public FragmentRecognitionState Evaluate(Skeleton skeleton)
        {
            // if right arm is not too high
            if (skeleton.Joints.HandRight.skeletonPoint.Y < skeleton.Joints.Head.skeletonPoint.Y)
            {
                // if right hand is in left part of shoulders
                if (skeleton.Joints.HandRight.skeletonPoint.X < skeleton.Joints.ShoulderRight.skeletonPoint.X)
                {
                    // hand in front of right shoulder
                    if (skeleton.Joints.HandRight.skeletonPoint.X > skeleton.Joints.ShoulderLeft.skeletonPoint.X)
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
