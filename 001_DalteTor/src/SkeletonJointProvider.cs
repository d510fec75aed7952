/*
 * Abstract MonoBehaviour holding nine joint records that gesture fragments read. Subclasses fill
 * the records through UpdateJoint and report Tracking and IsReset. Each record is created with the
 * provider, and its property returns the field directly, so readers see the values UpdateJoint
 * writes into it.
 */
using DalteTor.Net.ExtremeMotion.Data;
using UnityEngine;

public abstract class SkeletonJointProvider : MonoBehaviour
{
    protected JointFrameInfo headJoint = new JointFrameInfo();
    protected JointFrameInfo hipCenterJoint = new JointFrameInfo();
    protected JointFrameInfo leftShoulderJoint = new JointFrameInfo();
    protected JointFrameInfo rightShoulderJoint = new JointFrameInfo();
    protected JointFrameInfo centerShoulderJoint = new JointFrameInfo();
    protected JointFrameInfo leftElbowJoint = new JointFrameInfo();
    protected JointFrameInfo rightElbowJoint = new JointFrameInfo();
    protected JointFrameInfo leftHandJoint = new JointFrameInfo();
    protected JointFrameInfo rightHandJoint = new JointFrameInfo();

    public JointFrameInfo Head
    {
        get { return headJoint; }
    }

    public JointFrameInfo HipCenter
    {
        get { return hipCenterJoint; }
    }

    public JointFrameInfo LeftShoulder
    {
        get { return leftShoulderJoint; }
    }

    public JointFrameInfo RightShoulder
    {
        get { return rightShoulderJoint; }
    }

    public JointFrameInfo ShoulderCenter
    {
        get { return centerShoulderJoint; }
    }

    public JointFrameInfo LeftElbow
    {
        get { return leftElbowJoint; }
    }

    public JointFrameInfo RightElbow
    {
        get { return rightElbowJoint; }
    }

    public JointFrameInfo LeftHand
    {
        get { return leftHandJoint; }
    }

    public JointFrameInfo RightHand
    {
        get { return rightHandJoint; }
    }

    /// <summary>
    /// Maps the skeleton point's X, Y, Z into Position3D and its W, H into Position2D, which the
    /// gesture checks compare. The record object is kept and only its values change, so references
    /// to it held by gesture code stay current.
    /// </summary>
    protected void UpdateJoint(DalteTor.Net.ExtremeMotion.Data.Joint joint, JointFrameInfo jointInfo)
    {
        jointInfo.Position3D = new Vector3(joint.skeletonPoint.X, joint.skeletonPoint.Y, joint.skeletonPoint.Z);
        jointInfo.Position2D = new Vector2(joint.skeletonPoint.W, joint.skeletonPoint.H);
    }

    public abstract bool Tracking { get; }
    public abstract bool IsReset { get; }
}
