/*
 * Collects skeleton joint snapshots from the tracking Generator's frame events into a fixed-size
 * buffer. When the buffer fills, or Flush is called, the entries are copied to a second buffer and
 * BufferReady fires, so a listener can Save that batch while new entries refill the first buffer.
 * TotalEntries keeps counting across flushes until ResetCounter, StartTracking or StopTracking
 * sets it to 0. Frames are received only if the Generator singleton is already initialized when
 * this object is constructed.
 */
using System;
using System.IO;
using UnityEngine;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;

public class BufferedTrackingSerialisation
{

    /// <summary>
    /// Raised synchronously from Flush after the batch is in previousBuffer. A handler must Save it
    /// before the next Flush overwrites that buffer.
    /// </summary>
    public EventHandler BufferReady;

    private TrackingEntry[] currentBuffer;
    private TrackingEntry[] previousBuffer;

    private int bufferSize = 50;

    private int currentBufferIndex = 0;
    private int totalEntries = 0;
    private int previousBufferCount = 0;

    private float lastTime = 0.0f;

    /// <summary>
    /// Starts true, so frames are captured from construction until StopTracking is called.
    /// </summary>
    private bool isTracking = true;

    /// <summary>
    /// Starting at -1 lets a first frame numbered 0 or higher pass the ordering check.
    /// </summary>
    private long lastFrameID = -1;
    private long currFrameID = -1;
    public BufferedTrackingSerialisation(int bufferSize)
    {
        this.bufferSize = bufferSize;
        currentBuffer = new TrackingEntry[bufferSize];
        previousBuffer = new TrackingEntry[bufferSize];

        lastTime = Time.time;

        // If the Generator is not initialized here, no handler is ever attached, and entries
        // arrive only through AddEntry.
        if(DalteTor.Net.Patterns.SingletonBase<Generator>.Instance.IsInitialized)
        {
            DalteTor.Net.Patterns.SingletonBase<Generator>.Instance.DataFrameReady += MyDataFrameReady;
        }
    }
    public int TotalEntries
    {
        get { return totalEntries; }
    }
    public void AddEntry(TrackingEntry newEntry)
    {
        // The index is post-incremented. With bufferSize 50, the 50th entry leaves it at 50, and
        // Flush resets it to 0 before the next write, so writes stay in range.
        currentBuffer[currentBufferIndex++] = newEntry;
        totalEntries++;

        if (currentBufferIndex == bufferSize)
        {
            Flush();
        }
    }
    private void MyDataFrameReady(object sender, DataFrameReadyEventArgs e)
    {
        using (DataFrame dataFrame = e.OpenFrame() as DataFrame)
        {
            if (dataFrame != null)
            {
                currFrameID = dataFrame.FrameKey.FrameNumberKey;
                // A frame whose number is not greater than the last one seen is dropped, so a
                // repeated or out-of-order frame is not recorded twice.
                if (currFrameID <= lastFrameID)
                    return;

                lastFrameID = currFrameID;

                if (isTracking)
                {
                    // Only the first skeleton is read. An entry is stored only when its head joint
                    // is Tracked, whatever the state of the other joints.
                    JointCollection joints = dataFrame.Skeletons[0].Joints;
                    if (joints.Head.jointTrackingState ==  DalteTor.Net.ExtremeMotion.Interop.Types.JointTrackingState.Tracked)
                    {
                        TrackingEntry newEntry = new TrackingEntry();

                        SaveJointToTrackingEntryJoint(joints.HandLeft, newEntry.LeftHandPosition);
                        SaveJointToTrackingEntryJoint(joints.HandRight, newEntry.RightHandPosition);
                        SaveJointToTrackingEntryJoint(joints.ElbowLeft, newEntry.LeftElbowPosition);
                        SaveJointToTrackingEntryJoint(joints.ElbowRight, newEntry.RightElbowPosition);
                        SaveJointToTrackingEntryJoint(joints.ShoulderLeft, newEntry.LeftShoulderPosition);
                        SaveJointToTrackingEntryJoint(joints.ShoulderRight, newEntry.RightShoulderPosition);
                        SaveJointToTrackingEntryJoint(joints.ShoulderCenter, newEntry.ShoulderCenterPosition);
                        SaveJointToTrackingEntryJoint(joints.Head, newEntry.HeadPosition);
                        SaveJointToTrackingEntryJoint(joints.HipCenter, newEntry.HipCenterPosition);

                        // Entries captured from live frames carry -1 as their DeltaTime.
                        newEntry.DeltaTime = -1;
                        AddEntry(newEntry);
                    }
                }
            }
        }

    }
    private void SaveJointToTrackingEntryJoint(Joint joint, JointFrameInfo jointInfo)
    {
        jointInfo.Position3D = new Vector3(joint.skeletonPoint.X, joint.skeletonPoint.Y, joint.skeletonPoint.Z);
        // This Vector3 constructor takes two arguments, so W and H become x and y, and z is 0.
        jointInfo.Position2D = new Vector3(joint.skeletonPoint.W, joint.skeletonPoint.H);
    }

    private void CopyToPreviousBuffer()
    {
        // Copies entry references, not the entries themselves.
        for (int i = 0; i < currentBufferIndex; ++i)
        {
            previousBuffer[i] = currentBuffer[i];
        }

        previousBufferCount = currentBufferIndex;
    }

    public void Flush()
    {
        CopyToPreviousBuffer();
        currentBufferIndex = 0;

        // Flush also runs with an empty buffer. previousBufferCount then becomes 0, and a
        // following Save writes nothing.
        if (BufferReady != null)
        {
            BufferReady(this, EventArgs.Empty);
        }
    }

    public void ResetCounter()
    {
        totalEntries = 0;
    }

    public void StartTracking()
    {
        // Calling StopTracking first zeroes the counter and discards any partial buffer, so a new
        // recording counts from zero.
        StopTracking();
        isTracking = true;
    }

    public void StopTracking()
    {
        ResetCounter();
        isTracking = false;
        // Entries not yet flushed are discarded here, not moved to previousBuffer.
        currentBufferIndex = 0;
    }

    public void Save(BinaryWriter writer)
    {
        // Writes only the most recent flushed batch. A full recording is built by saving each
        // batch as BufferReady fires.
        for (int i = 0; i < previousBufferCount; ++i)
        {
            previousBuffer[i].Save(writer);
        }
    }
}
