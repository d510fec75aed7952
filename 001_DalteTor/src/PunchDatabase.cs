/*
 * Stores recorded punches as binary files under the relative folder PunchDB, with one file per
 * BeatAction. Each file is a sequence of records: a PunchHeaderEntry, an int frame count, then
 * that many TrackingEntry frames. A save writes the header and a placeholder count, appends each
 * batch the tracking buffer flushes, and rewrites the count in place after each batch. Reading
 * parses records until the end of the file. Removing a record reads the whole list and rewrites
 * the file without it.
 */
using System.Collections.Generic;
using System.IO;
using BeatPlacer.Data;
using UnityEngine;

/// <summary>
/// One record read back from a punch file: its header and its frames, in the order they were
/// written.
/// </summary>
public class DatabasePunchInfo
{
    public PunchHeaderEntry header;
    public TrackingEntry[] frames;

}
public class PunchDatabase : Singleton<PunchDatabase>
{

    private FileStream loadFileStream = null;
    private FileStream saveFileStream = null;

    private BinaryWriter binaryWriter = null;
    private BinaryReader binaryReader = null;

    private BeatAction lastSaveAction;
    /// <summary>
    /// Byte position of the int frame-count placeholder in the file being recorded.
    /// </summary>
    private long saveFileFrameEntriesOffset = 0;
    /// <summary>
    /// True between StartNewPunchSave and EndSavePunch. While it is set, GetPunchInfoForAction
    /// refuses to read the action being recorded.
    /// </summary>
    private bool isWriting = false;

    private BufferedTrackingSerialisation saveTrackingBuffer = null;

    protected override void Init()
    {
        base.Init();
    }

    public void Shutdown()
    {
        EndSavePunch();
    }

    public void StartNewPunchSave(BeatAction action, PunchHeaderEntry headerEntry, BufferedTrackingSerialisation trackingBuffer)
    {
        // Any open save is closed first. Recording the same action again reopens its file in
        // append mode, adding a new record.
        EndSavePunch();
        saveFileStream = new FileStream(GetSaveFileForAction(action), FileMode.Append, FileAccess.Write);
        binaryWriter = new BinaryWriter(saveFileStream);

        headerEntry.Save(binaryWriter);

        binaryWriter.Write(0); //We can't calculate this at the start so let's write zero long enough so we can rewrite the data later
        // saving the offset so we can write the frame count entries again later
        saveFileFrameEntriesOffset = binaryWriter.BaseStream.Position - sizeof(int);

        isWriting = true;
        lastSaveAction = action;
        saveTrackingBuffer = trackingBuffer;
        // StartTracking zeroes TotalEntries, so the count later written into the placeholder
        // covers this punch only.
        saveTrackingBuffer.StartTracking();

        saveTrackingBuffer.BufferReady += OnSaveBufferReady;

    }

    private void OnSaveBufferReady(object sender, System.EventArgs e)
    {
		if (isWriting && saveTrackingBuffer != null)
		{
            // Appends the flushed batch at the current end of the file.
            saveTrackingBuffer.Save(binaryWriter);

            //Update frame count entries
            long currentPosition = saveFileStream.Position;
            // TotalEntries is the running total since StartTracking, not the size of this batch.
            // With bufferSize 50, the count reads 50 after the first flush and 100 after the
            // second. The stream then seeks back to the end, so the next batch follows the
            // previous one.
            saveFileStream.Seek(saveFileFrameEntriesOffset, SeekOrigin.Begin);
			binaryWriter.Write(saveTrackingBuffer.TotalEntries);
            saveFileStream.Seek(currentPosition, SeekOrigin.Begin);
		}
    }

    public void EndSavePunch()
    {
        if (saveFileStream != null)
        {
            if (saveTrackingBuffer != null)
            {
                // Flush comes first so the last partial batch is written through OnSaveBufferReady
                // while isWriting is still true. StopTracking first would zero the buffer index
                // and lose those entries.
                saveTrackingBuffer.Flush();
                saveTrackingBuffer.StopTracking();
            }

            saveTrackingBuffer.BufferReady -= OnSaveBufferReady;
            saveTrackingBuffer = null;

            binaryWriter.Close();
            saveFileStream.Close();
            binaryWriter = null;
            saveFileStream = null;
        }

        // Cleared even when no save was open, so a later read of any action is allowed.
        isWriting = false;

    }

    public void RemoveEntryAtIndex(BeatAction action, int index)
    {
        List<DatabasePunchInfo> punchInfo = GetPunchInfoForAction(action);
        // An out-of-range index, or a read refused because the action is being recorded, leaves
        // the file as it is.
        if (punchInfo.Count > 0 && index >= 0 && index < punchInfo.Count)
        {
            punchInfo.RemoveAt(index);
            SavePunchListToDatabase(punchInfo, action);
        }
    }

    public List<DatabasePunchInfo> GetPunchInfoForAction(BeatAction action)
    {
        List<DatabasePunchInfo> punchList = new List<DatabasePunchInfo>();
        string filepath = GetSaveFileForAction(action);
        // A missing file yields an empty list rather than an error.
        if (!File.Exists(filepath))
        {
            return punchList;
        }

        if (isWriting && action == lastSaveAction)
        {
            Debug.LogError("Trying to read and write the same file : " + filepath);
            return punchList;
        }
        using (FileStream loadFileStram = new FileStream(filepath, FileMode.Open, FileAccess.Read))
        {
            using (BinaryReader binReader = new BinaryReader(loadFileStram))
            {
                // Each pass reads one whole record: the header first, then the int count, then
                // exactly that many frames, matching the layout written by the save path.
                while (loadFileStram.Position < loadFileStram.Length)
                {

                    DatabasePunchInfo info = new DatabasePunchInfo();
                    info.header = new PunchHeaderEntry();
                    info.header.Load(binReader);

                    int lengthOfData = binReader.ReadInt32();

                    info.frames = new TrackingEntry[lengthOfData];
                    for (int i = 0; i < lengthOfData; ++i)
                    {
                        TrackingEntry frame = new TrackingEntry();
                        frame.Load(binReader);
                        info.frames[i] = frame;
                    }

                    punchList.Add(info);
                }
            }
        }
        return punchList;
    }

    private void SavePunchListToDatabase(List<DatabasePunchInfo> punchInfo, BeatAction action)
    {
        // FileMode.Create truncates the file, so it ends up holding exactly the records in the
        // list. An empty list leaves an empty file.
        using (FileStream saveFileStream = new FileStream(GetSaveFileForAction(action), FileMode.Create, FileAccess.Write))
        {
            using (BinaryWriter binWriter = new BinaryWriter(saveFileStream))
            {

                foreach (DatabasePunchInfo info in punchInfo)
                {
                    info.header.Save(binWriter);
                    binWriter.Write(info.frames.Length);
                    for (int i = 0; i < info.frames.Length; ++i)
                    {
                        info.frames[i].Save(binWriter);
                    }
                }
            }
        }
    }

    private string GetSaveFileForAction(BeatAction action)
    {
        // The folder is created on demand and resolved against the process's current working
        // directory.
        if (!Directory.Exists("PunchDB"))
        {
            Directory.CreateDirectory("PunchDB");
        }

        string path = "PunchDB/";
        switch (action)
        {
            case BeatAction.LeftJab:
                path += "LeftJab";
                break;
            case BeatAction.RightJab:
                path += "RightJab";
                break;
            case BeatAction.LeftHook:
                path += "LeftHook";
                break;
            case BeatAction.RightHook:
                path += "RightHook";
                break;
            case BeatAction.LeftUppercut:
                path += "LeftUppercut";
                break;
            case BeatAction.RightUppercut:
                path += "RightUppercut";
                break;
        }
        return path;
    }
}
