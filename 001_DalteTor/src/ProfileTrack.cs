using System.Collections.Generic;
using System.IO;
using BeatPlacer.Data;

/// <summary>
/// A track's stats, one entry per WorkoutMode, written as ID then a count-prefixed list.
/// </summary>
public class ProfileTrack : IGameSerialize
{
    public static readonly int SAVE_VERSION = 1;

    private List<ProfileTrackModeStats> profileTrackModeStatsList = new List<ProfileTrackModeStats>();

    public ProfileTrack()
    {
    }

    #region Properties

    /// <summary>
    /// Gets or sets the ID of the track - the AssetFilename without the extension.
    /// </summary>
    public string ID
    {
        get;
        set;
    }
    
    /// <summary>
    /// Gets a list of mode stats for this track.
    /// </summary>
    public List<ProfileTrackModeStats> TrackModeStats
    {
        get { return profileTrackModeStatsList; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Gets the track mode stats with the given mode or creates a new instance and adds it to the list.
    /// </summary>
    /// <returns>The ProfileTrackModeStats instance.</returns>
    public ProfileTrackModeStats GetStatsForMode(WorkoutMode workoutMode)
    {
        ProfileTrackModeStats trackModeStats = profileTrackModeStatsList.Find(obj => obj.WorkoutMode == workoutMode);

        if (trackModeStats == null)
        {
            trackModeStats = new ProfileTrackModeStats();
            trackModeStats.WorkoutMode = workoutMode;
            profileTrackModeStatsList.Add(trackModeStats);
        }

        return trackModeStats;
    }

    #endregion

    #region IGameSerialize methods

    public void Save(BinaryWriter writer)
    {
        writer.Write(ID);
        writer.Write(profileTrackModeStatsList.Count);

        foreach (ProfileTrackModeStats profileTrackModeStats in profileTrackModeStatsList)
        {
            profileTrackModeStats.Save(writer);
        }
    }

    /// <summary>
    /// Version handling is left to each ProfileTrackModeStats.Load.
    /// </summary>
    public void Load(BinaryReader reader, SaveHelper saveHelper)
    {
        ID = reader.ReadString();

        int count = reader.ReadInt32();

        for (int i = 0; i < count; ++i)
        {
            ProfileTrackModeStats profileTrackModeStats = new ProfileTrackModeStats();
            profileTrackModeStats.Load(reader, saveHelper);
            profileTrackModeStatsList.Add(profileTrackModeStats);
        }
    }

    #endregion
}
