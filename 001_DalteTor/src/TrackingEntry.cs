/*
 * Holds one recorded skeleton sample: a time value plus nine joints, each a JointFrameInfo made in
 * the constructor so Load can fill it in place. Save and Load use the same fixed field order,
 * which is the frame layout stored in the punch files. That order (left hand, right hand, left
 * elbow, right elbow, and so on) differs from the property declaration order. Load must follow
 * Save, not the declarations, or existing files will misread.
 */
using System.IO;

public class TrackingEntry : IEditorSerialize
{
    public TrackingEntry()
    {
        LeftHandPosition = new JointFrameInfo();
        RightHandPosition = new JointFrameInfo();
        LeftElbowPosition = new JointFrameInfo();
        RightElbowPosition = new JointFrameInfo();
        LeftShoulderPosition = new JointFrameInfo();
        RightShoulderPosition = new JointFrameInfo();
        ShoulderCenterPosition = new JointFrameInfo();
        HeadPosition = new JointFrameInfo();
        HipCenterPosition = new JointFrameInfo();
    }

    /// <summary>
    /// Entries captured from live frames store -1 here.
    /// </summary>
    public float DeltaTime { get; set; }
    public JointFrameInfo LeftHandPosition { get; set; }
    public JointFrameInfo RightHandPosition { get; set; }
    public JointFrameInfo LeftElbowPosition { get; set; }
    public JointFrameInfo LeftShoulderPosition { get; set; }
    public JointFrameInfo RightShoulderPosition { get; set; }
    public JointFrameInfo ShoulderCenterPosition { get; set; }
    public JointFrameInfo RightElbowPosition { get; set; }
    public JointFrameInfo HeadPosition { get; set; }
    public JointFrameInfo HipCenterPosition { get; set; }

    public void Save(BinaryWriter writer)
    {
        writer.Write(DeltaTime);
        LeftHandPosition.Save(writer);
        RightHandPosition.Save(writer);
        LeftElbowPosition.Save(writer);
        RightElbowPosition.Save(writer);
        LeftShoulderPosition.Save(writer);
        RightShoulderPosition.Save(writer);
        ShoulderCenterPosition.Save(writer);
        HeadPosition.Save(writer); 
        HipCenterPosition.Save(writer);

    }

    public void Load(BinaryReader reader)
    {
        // DeltaTime is written as a float, so it must be read back with ReadSingle before any
        // joint is read.
        DeltaTime = reader.ReadSingle();
        LeftHandPosition.Load(reader);
        RightHandPosition.Load(reader);
        LeftElbowPosition.Load(reader);
        RightElbowPosition.Load(reader);
        LeftShoulderPosition.Load(reader);
        RightShoulderPosition.Load(reader);
        ShoulderCenterPosition.Load(reader);
        HeadPosition.Load(reader);
        HipCenterPosition.Load(reader);
    }
}
