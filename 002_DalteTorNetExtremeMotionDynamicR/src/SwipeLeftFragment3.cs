using System;
using DalteTor.Net.ExtremeMotion.Data;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures
{
    /// <summary>
    /// Last stage: the right hand has crossed left of the hip center. The height limit here is the
    /// shoulder center, not the head as in the other stages.
    /// </summary>
    public class SwipeLeftFragment3 : IRecognitionFragment
    {
        public FragmentRecognitionState Evaluate(Skeleton skeleton)
        {
            // if right arm is not too high
            if (skeleton.Joints.HandRight.skeletonPoint.Y < skeleton.Joints.ShoulderCenter.skeletonPoint.Y)
            {
                // if right hand is left from hipcenter
                if (skeleton.Joints.HandRight.skeletonPoint.X < skeleton.Joints.HipCenter.skeletonPoint.X)
                {
                    // Any X left of the hip center counts; no distance is required.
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
