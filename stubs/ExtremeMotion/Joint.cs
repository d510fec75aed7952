// Stand-in for the tracking camera SDK: one joint and its position.
using DalteTor.Net.ExtremeMotion.Interop.Types;

namespace DalteTor.Net.ExtremeMotion.Data
{
    /// <summary>
    /// Fields, so a test can write joint.skeletonPoint.X directly.
    /// </summary>
    public class Joint
    {
        public SkeletonPoint skeletonPoint;
        public JointTrackingState jointTrackingState;
    }

    public struct SkeletonPoint
    {
        // Camera space in metres, Y up.
        public float X;
        public float Y;
        public float Z;
        // Normalised image position, 0..1, y down.
        public float W;
        public float H;
    }
}
