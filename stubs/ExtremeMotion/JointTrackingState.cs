// Stand-in for the tracking camera SDK: a joint's tracking state.
namespace DalteTor.Net.ExtremeMotion.Interop.Types
{
    public enum JointTrackingState
    {
        NotTracked = 0,
        Tracked,
    }
}
