// Stand-in for the tracking camera SDK: a tracked body and its distance to the camera.
namespace DalteTor.Net.ExtremeMotion.Data
{
    /// <summary>
    /// A new skeleton is NotTracked, with all nine joints at zero and NotTracked; set what a frame
    /// needs.
    /// </summary>
    public class Skeleton
    {
        private readonly JointCollection joints = new JointCollection();
        private readonly Proximity proximity = new Proximity();

        public TrackingState TrackingState { get; set; }

        public JointCollection Joints
        {
            get { return joints; }
        }

        public Proximity Proximity
        {
            get { return proximity; }
        }
    }

    public class Proximity
    {
        /// <summary>
        /// Distance from the camera.
        /// </summary>
        public float SkeletonProximity { get; set; }
    }
}
