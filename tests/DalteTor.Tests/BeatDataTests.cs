/*
 * Round-trips a track through TrackData's XML format and its binary game format, and checks the
 * beat files that ship with the game. Saved builds one known track and writes it in both forms.
 * FromXml and FromGame read those forms back into new TrackData objects. Describe turns each beat
 * into one string, so a whole list of beats can be compared in a single assertion. The version
 * test edits the saved XML and bytes directly to reach older beat versions and a load that fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using BeatPlacer.Data;
using UnityEngine;
using Xunit;

public class BeatDataTests
{
    /// <summary>
    /// The track has one HillClimb workout with two beats. The first beat sets every field; the
    /// second leaves colour and the sequence flag at their defaults, and the loading tests depend
    /// on that.
    /// </summary>
    private static TrackData Saved(out string xml, out byte[] game)
    {
        TrackData track = new TrackData { AbsoluteTrackFilepath = "C:/Tracks/Rain.wav" };
        Workout workout = new Workout { Mode = WorkoutMode.HillClimb, Intensity = WorkoutIntensity.High, Name = "Climb", Tags = "hard" };
        workout.Beats.Add(new Beat { TimeStamp = TimeSpan.FromSeconds(1.5), Action = BeatAction.LeftHook, BeatColor = BeatColor.Blue, IsSequenceBeat = true });
        workout.Beats.Add(new Beat { TimeStamp = TimeSpan.FromSeconds(3.25), Action = BeatAction.RightDodge });
        track.Workouts.Add(workout);

        StringBuilder text = new StringBuilder();
        // The writer is disposed before the StringBuilder is read, so all of its buffered XML has
        // been flushed into the text.
        using (XmlWriter writer = XmlWriter.Create(text))
        {
            Assert.True(track.Save(writer));
        }
        xml = text.ToString();
        MemoryStream stream = new MemoryStream();
        Assert.True(track.SaveGameFormat(new BinaryWriter(stream)));
        game = stream.ToArray();
        return track;
    }

    private static TrackData FromXml(string xml)
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml(xml);
        TrackData track = new TrackData();
        // Load takes the root element rather than the document, and reports success through its
        // return value.
        Assert.True(track.Load(document.DocumentElement));
        return track;
    }

    private static TrackData FromGame(byte[] game)
    {
        TrackData track = new TrackData();
        Assert.True(track.LoadGameFormat(new BinaryReader(new MemoryStream(game))));
        return track;
    }

    private static string Describe(Beat beat)
    {
        // For the first saved beat this gives "1.5 LeftHook Blue True"; TotalSeconds prints 1.5
        // rather than a TimeSpan string.
        return beat.TimeStamp.TotalSeconds + " " + beat.Action + " " + beat.BeatColor + " " + beat.IsSequenceBeat;
    }

    [Fact]
    public void ATrackSavesAndLoadsWholeInXmlAndWithoutNamesPathOrColoursInTheGameFormat()
    {
        string xml;
        byte[] game;
        Saved(out xml, out game);

        TrackData fromXml = FromXml(xml);
        Workout workout = fromXml.Workouts.Single();
        Assert.Equal(new[] { "C:/Tracks/Rain.wav", "Climb", "hard", "HillClimb", "High" }, new[] { fromXml.AbsoluteTrackFilepath, workout.Name, workout.Tags, workout.Mode.ToString(), workout.Intensity.ToString() });
        // The second beat was built without a colour and reads back as Green.
        Assert.Equal(new[] { "1.5 LeftHook Blue True", "3.25 RightDodge Green False" }, workout.Beats.Select(Describe));

        TrackData fromGame = FromGame(game);
        workout = fromGame.Workouts.Single();
        // The game format keeps mode, intensity and beats, but path, name and tags come back
        // empty.
        Assert.Equal(new[] { "", "", "", "HillClimb", "High" }, new[] { fromGame.AbsoluteTrackFilepath, workout.Name, workout.Tags, workout.Mode.ToString(), workout.Intensity.ToString() });
        // Colour is not kept, so the Blue first beat returns as Green, while its sequence flag
        // survives.
        Assert.Equal(new[] { "1.5 LeftHook Green True", "3.25 RightDodge Green False" }, workout.Beats.Select(Describe));
    }

    [Fact]
    public void VersionOneBeatsLoadWithoutASequenceFlagAndABadSequenceIndexFailsTheLoad()
    {
        string xml;
        byte[] game;
        Saved(out xml, out game);

        XmlDocument document = new XmlDocument();
        document.LoadXml(xml);
        foreach (XmlNode beat in document.GetElementsByTagName("Beat"))
        {
            // Each beat element is rewritten as version 1 without its SequenceBeat child. Both
            // beats then load with the flag false, and the first beat still keeps its Blue.
            beat["Version"].InnerText = "1";
            beat.RemoveChild(beat["SequenceBeat"]);
        }
        Assert.Equal(new[] { "1.5 LeftHook Blue False", "3.25 RightDodge Green False" }, FromXml(document.OuterXml).Workouts[0].Beats.Select(Describe));

        // The game format's first beat version (4 bytes) starts after the track and workout headers.
        game[24] = 1;
        // A beat marked as version 1 still loads and keeps its action.
        Assert.Equal(BeatAction.LeftHook, FromGame(game).Workouts[0].Beats[0].Action);
        // Only the low byte of the file's last four bytes changes; LoadGameFormat must then return
        // false.
        game[game.Length - 4] = 9;
        Assert.False(new TrackData().LoadGameFormat(new BinaryReader(new MemoryStream(game))));
    }

    /// <summary>
    /// The shipped beat files: three workouts each, every beat a punch inside its clip and at
    /// least a second after the one before.
    /// </summary>
    [Fact]
    public void EachClipHasAHittableWorkoutForEveryMode()
    {
        foreach (string clip in new[] { "DubFX_Made", "DubFX_Flow", "DubFX_Eternity", "Garvin_HandsUp", "Garvin_Stars", "Garvin_SpeedOfLight", "DubFX_Intentions", "DubFX_Step", "DubFX_Future", "DubFX_Fly", "DubFX_Society", "DubFX_Love", "DubFX_Soothe", "DubFX_Rude", "DubFX_Rain" })
        {
            // Each name loads its AudioClip for the length, and the TextAsset with a trailing T
            // holds that clip's beats in the game format.
            float length = ((AudioClip)Resources.Load(clip)).length;
            TrackData track = FromGame(((TextAsset)Resources.Load(clip + "T")).bytes);
            Assert.Equal(new[] { WorkoutMode.Endurance, WorkoutMode.HillClimb, WorkoutMode.Interval }, track.Workouts.Select(w => w.Mode));
            foreach (Workout workout in track.Workouts)
            {
                double[] times = workout.Beats.Select(b => b.TimeStamp.TotalSeconds).ToArray();
                // Each workout needs more than 50 beats, the first at 2 s or later and the last no
                // later than the clip's end.
                Assert.True(times.Length > 50 && times[0] >= 2 && times.Last() <= length);
                // Zip pairs each time with the one before it to give the gaps; the 1e-9 absorbs
                // floating-point rounding in the subtraction.
                Assert.All(times.Skip(1).Zip(times, (t, before) => t - before), gap => Assert.True(gap >= 1.0 - 1e-9));
                // The range compares enum values, so it holds only while the punch actions sit
                // together in BeatAction from LeftJab to RightUppercut.
                Assert.All(workout.Beats, b => Assert.InRange(b.Action, BeatAction.LeftJab, BeatAction.RightUppercut));
            }
        }
    }
}
