using System;
using DalteTor.Net.ExtremeMotion.Data;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition
{
    /// <summary>
    /// One stage of a gesture, judged on one skeleton frame at a time.
    /// </summary>
    public interface IRecognitionFragment
    {
        FragmentRecognitionState Evaluate(Skeleton skeleton);
    }
}
