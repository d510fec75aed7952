using System;
using DalteTor.Net.ExtremeMotion.Data;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// Last stage: the left hand has crossed to the right of the hip center while staying below the
    /// head.
    /// </summary>
    public class SwipeRightSegment3 : IRecognitionFragment
    {
        public FragmentRecognitionState Evaluate(Skeleton skeleton)
        {
            // if left arm is not too high
            if (skeleton.Joints.HandLeft.skeletonPoint.Y < skeleton.Joints.Head.skeletonPoint.Y)
            {
                // if left hand is right from hipcenter
                if (skeleton.Joints.HandLeft.skeletonPoint.X > skeleton.Joints.HipCenter.skeletonPoint.X)
                {
                    // Any X right of the hip center counts; no distance from the body is required
                    // here.
                    return FragmentRecognitionState.Correct;
                }
                else
                {
                    // as we missed this, return what we know
                    return FragmentRecognitionState.Progress;
                }
            }

            // if something was incorrect, fail
            return FragmentRecognitionState.Incorrect;
        }
    }
}
