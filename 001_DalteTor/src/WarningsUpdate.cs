using UnityEngine;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;

/// <summary>
/// Warns, from each skeleton frame, when the tracked player stands too near or too far from the
/// camera, or with the head or a shoulder at the left or right edge of the image. Nothing is
/// warned while the player is not tracked.
/// </summary>
public class WarningsUpdate : MonoBehaviour
{
    private const float NearestProximity = 1.2f;
    private const float FarthestProximity = 3.5f;
    private const float EdgeMargin = 0.05f;

    public bool TooNear { get; private set; }
    public bool TooFar { get; private set; }
    public bool TooLeft { get; private set; }
    public bool TooRight { get; private set; }

    public bool IsWarnings()
    {
        return TooNear || TooFar || TooLeft || TooRight;
    }

    void Start()
    {
        if (Generator.Instance.IsInitialized)
        {
            Generator.Instance.DataFrameReady += MyDataFrameReady;
        }
    }

    void OnDestroy()
    {
        Generator.Instance.DataFrameReady -= MyDataFrameReady;
    }

    void MyDataFrameReady(object sender, DataFrameReadyEventArgs e)
    {
        using (DataFrame frame = e.OpenFrame() as DataFrame)
        {
            if (frame != null)
            {
                Skeleton skeleton = frame.Skeletons[0];
                bool tracked = skeleton.TrackingState == TrackingState.Tracked;
                float proximity = skeleton.Proximity.SkeletonProximity;
                JointCollection joints = skeleton.Joints;
                float left = Mathf.Min(joints.Head.skeletonPoint.W, Mathf.Min(joints.ShoulderLeft.skeletonPoint.W, joints.ShoulderRight.skeletonPoint.W));
                float right = Mathf.Max(joints.Head.skeletonPoint.W, Mathf.Max(joints.ShoulderLeft.skeletonPoint.W, joints.ShoulderRight.skeletonPoint.W));

                TooNear = tracked && proximity < NearestProximity;
                TooFar = tracked && proximity > FarthestProximity;
                TooLeft = tracked && left < EdgeMargin;
                TooRight = tracked && right > 1f - EdgeMargin;
            }
        }
    }
}
