using System;

namespace DalteTor.Net.ExtremeMotion.DynamicRecognition
{
    /// <summary>
    /// The verdict of a fragment on one frame. The swipe stages use Correct, Progress and
    /// Incorrect; the up and down templates use None and Ended.
    /// </summary>
    public enum FragmentRecognitionState
    {
        None,
        Correct,
        Progress,
        Incorrect,
        Ended
    }
}
