/*
 * Tests the punch database's recording path end to end. Each test clears the cached PunchDatabase,
 * makes a fresh data folder the working directory so the relative PunchDB and UnitTestResults
 * folders land there, and adds a TrackingManager. Record opens a save for one action, then feeds
 * skeletons through the Generator so the frames reach the open save. EndSavePunch closes the last
 * save. The first test reads the saves back, removes one and checks the file size; the second
 * replays every save through a recognition manager and reads the log and overview files it writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BeatPlacer.Data;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using DalteTor.Net.ExtremeMotion.Interop.Types;
using UnityEngine;
using Xunit;

/// <summary>
/// PunchDB and UnitTestResults are folders of the working directory: each test works in its own.
/// </summary>
public class RecordingTests : EngineTest, IDisposable
{
    /// <summary>
    /// Set by the field initializer, which runs before the constructor moves into dataPath, so
    /// Dispose can put back the process-wide working directory.
    /// </summary>
    private readonly string savedDirectory = Environment.CurrentDirectory;

    public RecordingTests()
    {
        // Without this reset the next access would reuse a database built by an earlier test
        // against another folder.
        SetStatic(typeof(Singleton<PunchDatabase>), "instance", null);
        Directory.CreateDirectory(dataPath);
        // The database writes to relative paths, so the asserts below can read "PunchDB/RightJab"
        // straight from dataPath.
        Environment.CurrentDirectory = dataPath;
        new GameObject("TrackingManager").AddComponent<TrackingManager>();
    }

    public new void Dispose()
    {
        // This is restored before the base teardown, so later tests start in the original
        // directory even though this one changed it.
        Environment.CurrentDirectory = savedDirectory;
        base.Dispose();
    }

    private static void Record(BeatAction action, string name, IEnumerable<Skeleton> frames)
    {
        // Each call opens a new save; consecutive calls still read back as separate entries
        // ("first" and "second"), so opening a save closes off the previous one.
        PunchDatabase.Instance.StartNewPunchSave(action, new PunchHeaderEntry { Name = name }, new BufferedTrackingSerialisation(4));
        foreach (Skeleton skeleton in frames)
        {
            Generator.Instance.Feed(skeleton);
        }
    }

    [Fact]
    public void TrackedFramesAreRecordedPerActionReadBackAndRemoved()
    {
        // The sixth frame of "first" has an untracked head; the count of 5 read back below shows
        // that frame is not saved.
        Skeleton headLost = RecognitionTests.Pose();
        headLost.Joints.Head.jointTrackingState = JointTrackingState.NotTracked;
        Record(BeatAction.RightJab, "first", RecognitionTests.RightJab.Take(5).Append(headLost));
        Record(BeatAction.RightJab, "second", RecognitionTests.RightJab.Skip(3).Take(2));
        // A removal from the action still being recorded removes nothing and keeps the file.
        PunchDatabase.Instance.RemoveEntryAtIndex(BeatAction.RightJab, 0);
        PunchDatabase.Instance.EndSavePunch();

        List<DatabasePunchInfo> punches = PunchDatabase.Instance.GetPunchInfoForAction(BeatAction.RightJab);
        Assert.Equal(new[] { "first", "second" }, punches.Select(p => p.header.Name));
        Assert.Equal(new[] { 5, 2 }, punches.Select(p => p.frames.Length));
        // The first frame saved in "second" is RightJab's fourth frame, because of Skip(3).
        Assert.Equal(new Vector2(.62f, .36f), punches[1].frames[0].RightHandPosition.Position2D);
        Assert.Equal(-1f, punches[1].frames[1].DeltaTime);

        // With no save open, removing index 0 now deletes "first" and rewrites the file with only
        // "second".
        PunchDatabase.Instance.RemoveEntryAtIndex(BeatAction.RightJab, 0);
        Assert.Equal("second", PunchDatabase.Instance.GetPunchInfoForAction(BeatAction.RightJab).Single().header.Name);
        // Header (a 6-byte name), frame count, then 184 bytes a frame.
        Assert.Equal(7 + 21 + 4 + 2 * 184, new FileInfo("PunchDB/RightJab").Length);
    }

    [Fact]
    public void TheReplayOfEveryRecordingWritesALogAndAnOverviewWithRealAccuracies()
    {
        // Every action gets the same RightJab frames, so only the RightJab list holds a true match
        // for what is replayed.
        for (BeatAction action = BeatAction.LeftJab; action <= BeatAction.RightUppercut; action++)
        {
            Record(action, action.ToString(), RecognitionTests.RightJab);
        }
        PunchDatabase.Instance.EndSavePunch();
        GameObject root = new GameObject("Replay");
        // The root is kept inactive while the two components are added and pointed at each other,
        // so neither runs before its reference is set.
        root.SetActive(false);
        DynamicRecognitionManager drm = root.AddComponent<DynamicRecognitionManager>();
        PunchRecognitionUnitTests replay = root.AddComponent<PunchRecognitionUnitTests>();
        drm.jointProvider = replay;
        replay.dynamicRecognitionManager = drm;
        root.SetActive(true);

        // The frame count scales with RightJab.Length so the whole replay finishes before the
        // result files are read.
        RunFrames(6 * 6 * RecognitionTests.RightJab.Length + 5);

        string log = File.ReadAllText(Directory.GetFiles("UnitTestResults", "log_*.txt").Single());
        Assert.Contains("Looking for gesture  RightJab.\n", log);
        Assert.Contains("Testing punch index 0 of list RightJab\nTracked index 0 of list RightJab\n", log);
        string overview = File.ReadAllText(Directory.GetFiles("UnitTestResults", "overview_*.txt").Single());
        Assert.Contains("Right Jab\nTotal Punches = 1\nCorrect Hits= 1\nWrong Hits = 5\nAccuracy = 100\n", overview);
        Assert.DoesNotContain("NaN", overview);
        // The overall figure equals 100 divided by 6, which agrees with only the RightJab list
        // scoring 100.
        Assert.EndsWith("Overall Accuracy = 16.666666\n", overview);
    }
}
