using UnityEngine;
using DalteTor.Net.ExtremeMotion.Data;

namespace DalteTor.Net.GestureRecognition
{
    /// <summary>
    /// Rates the camera's hold on the player from 0 to 5: 0 with no camera or no player tracked for
    /// too long, 1 just lost, 2 seeking; once tracked, 5 less 2 for being too near or too far and 1
    /// for being at an edge.
    /// </summary>
    public class TrackingQuality : MonoBehaviour
    {
        public WarningsUpdate warningsUpdate;

        public int QualityLevel
        {
            get
            {
                TrackingManager trackingManager = GameObjectSingleton<TrackingManager>.Instance;
                if (trackingManager.CameraTrackingState != CameraTrackingState.Initialized || trackingManager.NotBeenTrackingForTooLong)
                {
                    return 0;
                }
                if (trackingManager.CurrentTrackingState == TrackingState.NotTracked)
                {
                    return 1;
                }
                if (trackingManager.CurrentTrackingState == TrackingState.Seeking)
                {
                    return 2;
                }
                int level = 5;
                if (warningsUpdate != null)
                {
                    if (warningsUpdate.TooNear || warningsUpdate.TooFar)
                    {
                        level -= 2;
                    }
                    if (warningsUpdate.TooLeft || warningsUpdate.TooRight)
                    {
                        level -= 1;
                    }
                }
                return level;
            }
        }
    }
}
