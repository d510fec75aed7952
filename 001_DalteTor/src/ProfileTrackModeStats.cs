/*
 * Keeps one track's totals and bests for a single workout mode and serialises them as a fixed
 * sequence of fields. Load checks the ProfileTrackModeStatsVersion recorded in the file header:
 * version 2 reads all eleven fields, and any other value is read as the shorter version-1 layout.
 * ProfileTrack owns a list of these, one per mode, created on demand.
 */
using System.IO;
using BeatPlacer.Data;

public class ProfileTrackModeStats : IGameSerialize
{
    public static readonly int SAVE_VERSION = 2;

    public ProfileTrackModeStats()
    {

    }

    #region Public properties

    public WorkoutMode WorkoutMode
    {
        get;
        set;
    }
    public int TotalScore
    {
        get;
        set;
    }
    public int BestScore
    {
        get;
        set;
    }
    public double TotalTimeSeconds
    {
        get;
        set;
    }
    public float TotalCalories
    {
        get;
        set;
    }
    public float BestCalories
    {
        get;
        set;
    }
    public int TotalAccuracy
    {
        get;
        set;
    }
    public int BestAccuracy
    {
        get;
        set;
    }
    public int TotalPerfectBeats
    {
        get;
        set;
    }
    public int BestBeatStreak
    {
        get;
        set;
    }
    public int TimesCompleted
    {
        get;
        set;
    }

    #endregion

    #region IGameSerialize methods

    public void Save(BinaryWriter writer)
    {
        // The enum is stored as its int value, so reordering or renumbering WorkoutMode members
        // changes what old saves load as.
        writer.Write((int)WorkoutMode);
        writer.Write(TotalScore);
        writer.Write(BestScore);
        writer.Write(TotalTimeSeconds);
        writer.Write(TotalCalories);
        writer.Write(BestCalories);
        writer.Write(TotalAccuracy);
        writer.Write(BestAccuracy);
        writer.Write(TotalPerfectBeats);
        writer.Write(BestBeatStreak);
        writer.Write(TimesCompleted);
    }

    public void Load(BinaryReader reader, SaveHelper saveHelper)
    {
        if (saveHelper.ProfileTrackModeStatsVersion == SAVE_VERSION)
        {
            WorkoutMode = (WorkoutMode)reader.ReadInt32();
            TotalScore = reader.ReadInt32();
            BestScore = reader.ReadInt32();
            TotalTimeSeconds = reader.ReadDouble();
            TotalCalories = reader.ReadSingle();
            BestCalories = reader.ReadSingle();
            TotalAccuracy = reader.ReadInt32();
            BestAccuracy = reader.ReadInt32();
            TotalPerfectBeats = reader.ReadInt32();
            BestBeatStreak = reader.ReadInt32();
            TimesCompleted = reader.ReadInt32();
        }
        else
        {
            LoadVersion1(reader, saveHelper);
        }
    }

    /// <summary>
    /// Version 1 lacked the total accuracy, perfect beats, beat streak and completion count. The
    /// total accuracy is seeded from the best, and the other three start at 0; e.g. a stored
    /// BestAccuracy of 87 gives a TotalAccuracy of 87.
    /// </summary>
    private void LoadVersion1(BinaryReader reader, SaveHelper saveHelper)
    {
        WorkoutMode = (WorkoutMode)reader.ReadInt32();
        TotalScore = reader.ReadInt32();
        BestScore = reader.ReadInt32();
        TotalTimeSeconds = reader.ReadDouble();
        TotalCalories = reader.ReadSingle();
        BestCalories = reader.ReadSingle();
        BestAccuracy = reader.ReadInt32();
        TotalAccuracy = BestAccuracy;
        TotalPerfectBeats = 0;
        BestBeatStreak = 0;
        TimesCompleted = 0;
    }

    #endregion
}
