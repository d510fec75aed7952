// Stand-in for the tracking camera SDK: the skeleton's tracking state.
namespace DalteTor.Net.ExtremeMotion.Data
{
    /// <summary>
    /// The game reads "tracked" as Tracked, Tracking and Follow; all three are one value.
    /// </summary>
    public enum TrackingState
    {
        NotTracked = 0,
        Seeking,
        Tracked,
        Tracking = Tracked,
        Follow = Tracked,
    }
}
