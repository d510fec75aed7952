/*
 * Turns skeleton data from the motion tracker into a normalised screen position for the right
 * hand. Start subscribes to the generator's DataFrameReady event when the generator is
 * initialized. Each frame's handler stores the right hand's camera coordinates, updates the
 * inherited joint objects, and records the skeleton's proximity and tracking state. Once any frame
 * has been tracked, Update converts the stored hand position through the HoveringTranslator and
 * publishes it in a static field read through GetNormalisedScreenPos.
 */
using UnityEngine;

using DalteTor.Net;
using DalteTor.Net.BaseTypes;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using DalteTor.Net.ExtremeMotion.Interop.Types;
using DalteTor.Net.Interop.Native.Types;
using DalteTor.Net.Patterns;

[AddComponentMenu("Scripts/GUI/CameraToScreenManager")]
public class CameraToScreenManager : SkeletonJointProvider
{
    Vector2 rightHandPosition = Vector2.zero;
	bool hasTracked = false;
	
    long lastFrameID = -1L;
    long currFrameID = -1L;

    /// <summary>
    /// Static, so every instance writes the same value and the last one to update wins.
    /// </summary>
    static Vector2 normalisedScreenPos = Vector2.zero;
	
	private HoveringTranslator hoveringTranslator = new HoveringTranslator();
	
	private TrackingState trackingState;
	
    public UILabel infoLabel;
	
	private float skeletonProximity;
	
	private bool hasInitHoverTranslator = false;

    public static Vector2 GetNormalisedScreenPos()
    {
        return normalisedScreenPos;
    }

    void Start()
    {
        // If the generator isn't initialized yet, no subscription is made and this component never
        // receives frames.
        if (SingletonBase<Generator>.Instance.IsInitialized)
        {
            SingletonBase<Generator>.Instance.DataFrameReady += MyDataFrameReady;
        }
    }

    void OnDestroy()
    {
        // Unsubscribing a handler that was never added leaves the event unchanged.
        SingletonBase<Generator>.Instance.DataFrameReady -= MyDataFrameReady;
    }

    void MyDataFrameReady(object sender, DataFrameReadyEventArgs e)
    {
        using (DataFrame frame = e.OpenFrame() as DataFrame)
        {
            if (frame == null)
                return;

            // Only the first skeleton slot is read.
            Skeleton skeleton0 = frame.Skeletons[0];
            if (skeleton0.TrackingState == TrackingState.Follow)
            {
                currFrameID = frame.FrameKey.FrameNumberKey;

                // Frames whose number is not newer than the last processed one are dropped, so
                // repeated or out-of-order frames don't move the joints back.
                if (currFrameID <= lastFrameID)
                    return;

                lastFrameID = currFrameID;

                JointCollection joints = frame.Skeletons[0].Joints;

                // Joints update only while the head joint is tracked; otherwise the previous
                // positions stay.
                if (joints.Head.jointTrackingState == JointTrackingState.Tracked)
                {
                    rightHandPosition = new Vector2(joints.HandRight.skeletonPoint.W, joints.HandRight.skeletonPoint.H);

                    UpdateJoint(joints.Head, headJoint);
                    UpdateJoint(joints.ShoulderCenter, centerShoulderJoint);
                    UpdateJoint(joints.ShoulderLeft, leftShoulderJoint);
                    UpdateJoint(joints.ShoulderRight, rightShoulderJoint);
                    UpdateJoint(joints.ElbowLeft, leftElbowJoint);
                    UpdateJoint(joints.ElbowRight, rightElbowJoint);
                    UpdateJoint(joints.HipCenter, hipCenterJoint);
                    UpdateJoint(joints.HandLeft, leftHandJoint);
                    UpdateJoint(joints.HandRight, rightHandJoint);

                    if (!hasTracked)
                    {
                        hasTracked = true;
                    }
                }
            }

            // Proximity and state are recorded for every frame that wasn't dropped above, even
            // when not followed, so Tracking can turn false.
            skeletonProximity = frame.Skeletons[0].Proximity.SkeletonProximity;
            trackingState = skeleton0.TrackingState;
        }
    }

    void Update()
    {
        if(hasTracked)
        {
			if(!hasInitHoverTranslator)
			{
				// The translator is initialized once, with the proximity seen at the first tracked
				// update.
				hoveringTranslator.Init(skeletonProximity, this);
				hasInitHoverTranslator = true;
			}
			float screenPositionX = rightHandPosition.x;
			float screenPositionY = rightHandPosition.y;
			
            // hasTracked is never cleared, so after tracking is lost the last stored hand position
            // keeps being converted.
            hoveringTranslator.CameraWHToScreenWH(ref screenPositionX, ref screenPositionY, skeletonProximity, this);

            normalisedScreenPos = new Vector2(screenPositionX, screenPositionY);

            if(infoLabel != null)
            {
                infoLabel.text = "X = " + normalisedScreenPos.x + " , Y = " + normalisedScreenPos.y;
            }
        }
    }

    public override bool IsReset
    {
        get { return false; }
    }

    public override bool Tracking
    {
        get { return trackingState == TrackingState.Follow; }
    }
}
