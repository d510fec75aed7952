/*
 * Copies the first skeleton of each new camera data frame into the inherited joint records, so
 * gesture code can read them through SkeletonJointProvider. The handler is attached in Start only
 * when the generator is already initialized, and it is detached in OnDestroy. Frames whose number
 * is not above the last accepted one are dropped. Joints are updated only while that skeleton is
 * Tracking, so at other times they keep their last values.
 */
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;

/// <summary>  
/// Skeleton joint provider fed by the camera tracking generator.  
/// </summary>
public class CameraTrackingJointsProvider : SkeletonJointProvider
{
    TrackingState lastState;
    bool isReset = true;

    public override bool IsReset
    {
        // Reading consumes the flag. It is true on the first read, and again on the first read
        // after a frame moves the skeleton into Tracking from another state, then false until the
        // next such change.
        get
        {
            // Reset the is reset for the next frame call
            bool value = isReset;
            isReset = false;
            return value;
        }
    }
    public override bool Tracking
    {
        get
        {
            return lastState == TrackingState.Tracking;
        }        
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

    long lastFrameID = -1;
    long currFrameID = -1;

    void MyDataFrameReady(object sender, DataFrameReadyEventArgs e)
    {
        using (DataFrame frame = e.OpenFrame() as DataFrame)
        {
            if (frame != null)
            {
                currFrameID = frame.FrameKey.FrameNumberKey;
                // Example: frames numbered 5, 5, 4, 6 arrive; the second 5 and the 4 return here,
                // and 6 is accepted.
                if (currFrameID <= lastFrameID)
                {
                    return;
                }

                lastFrameID = currFrameID;

                Skeleton skeleton = frame.Skeletons[0];

                if (skeleton.TrackingState == TrackingState.Tracking)
                {
                    if (lastState != skeleton.TrackingState)
                    {
                        isReset = true;
                    }

                    JointCollection joints = frame.Skeletons[0].Joints;
                    UpdateJoint(joints.Head, headJoint);
                    UpdateJoint(joints.ShoulderCenter, centerShoulderJoint);
                    UpdateJoint(joints.ShoulderLeft, leftShoulderJoint);
                    UpdateJoint(joints.ShoulderRight, rightShoulderJoint);
                    UpdateJoint(joints.ElbowLeft, leftElbowJoint);
                    UpdateJoint(joints.ElbowRight, rightElbowJoint);
                    UpdateJoint(joints.HipCenter, hipCenterJoint);
                    UpdateJoint(joints.HandLeft, leftHandJoint);
                    UpdateJoint(joints.HandRight, rightHandJoint);
                }

                lastState = skeleton.TrackingState;
            }
        }
    }
}
