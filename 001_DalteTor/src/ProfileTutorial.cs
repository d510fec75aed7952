using System.IO;

/// <summary>
/// Tutorial workout totals and bests. It has no version branching and is read only from version 3
/// profiles.
/// </summary>
public class ProfileTutorial : IGameSerialize
{
    public static readonly int SAVE_VERSION = 2;

    public ProfileTutorial()
    {
    }

    /// <summary>
    /// Gets or sets the total calories burned starting with the day of install.
    /// </summary>
    public int TotalCalories
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the best number of calories burned in a play session.
    /// </summary>
    public int BestCalories
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the total playing time.
    /// </summary>
    public double TotalTimeSeconds
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the total number of medals earned.
    /// </summary>
    public int TotalMedalsEarned
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the best medals earned.
    /// </summary>
    public int BestMedalsEarned
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the best number of segments completed.
    /// </summary>
    public int BestSegmentsCompleted
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the total number of times the tutorial completed all workout segments.
    /// </summary>
    public int TotalTimesCompleted
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the total number of perfect beats.
    /// </summary>
    public int TotalPerfectBeats
    {
        get;
        set;
    }

    /// <summary>
    /// Calories are ints here, unlike the float values in ProfileSession. Load must read the same
    /// order and types.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        writer.Write(TotalCalories);
        writer.Write(BestCalories);
        writer.Write(TotalTimeSeconds);
        writer.Write(TotalMedalsEarned);
        writer.Write(BestMedalsEarned);
        writer.Write(BestSegmentsCompleted);
        writer.Write(TotalTimesCompleted);
        writer.Write(TotalPerfectBeats);
    }

    public void Load(BinaryReader reader, SaveHelper saveHelper)
    {
        TotalCalories = reader.ReadInt32();
        BestCalories = reader.ReadInt32();
        TotalTimeSeconds = reader.ReadDouble();
        TotalMedalsEarned = reader.ReadInt32();
        BestMedalsEarned = reader.ReadInt32();
        BestSegmentsCompleted = reader.ReadInt32();
        TotalTimesCompleted = reader.ReadInt32();
        TotalPerfectBeats = reader.ReadInt32();
    }
}
