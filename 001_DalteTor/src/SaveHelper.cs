using System;
using System.IO;

public class SaveHelper
{
	/// <summary>
	/// Number of version fields written by Save; raising it means appending new fields at the end
	/// only.
	/// </summary>
	private static int LENGTH = 9;
	public int ProfileVersion { get; set; }
	public int ProfileAchievementsVersion { get; set; }
	public int ProfileOptionsVersion { get; set; }
	public int ProfileSessionVersion { get; set; }
	public int ProfileTrackVersion { get; set; }
	public int ProfileTrackModeStatsVersion { get; set; }
	public int ProfileUnlockedItemVersion { get; set; }
	public int ProfileFacebookVersion { get; set; }
	public int ProfileTutorialVersion { get; set; }
	

	/// <summary>
	/// Writes a count first so Load can tell how many version numbers follow in an older file.
	/// </summary>
	public void Save(BinaryWriter writer)
	{
		//store size of version list
		writer.Write(LENGTH);
		
		//Save Version Numbers
		writer.Write( ProfileVersion );
		writer.Write( ProfileAchievementsVersion );
		writer.Write( ProfileOptionsVersion );
		writer.Write( ProfileSessionVersion );
		writer.Write( ProfileTrackVersion );
		writer.Write( ProfileTrackModeStatsVersion );
		writer.Write( ProfileUnlockedItemVersion );
		writer.Write( ProfileFacebookVersion );
		writer.Write( ProfileTutorialVersion );
	}
	
	/// <summary>
	/// The count read first decides which groups of version numbers are present; fields not read
	/// keep their current values.
	/// </summary>
	public void Load(BinaryReader reader)
	{
		//get size of loading array
		int len = reader.ReadInt32();
		
		//This is an extra step just to make sure the order of save/loading the
		//game data is always static
		if (len >= 6)
		{
			ProfileVersion = reader.ReadInt32();
			ProfileAchievementsVersion = reader.ReadInt32();
			ProfileOptionsVersion = reader.ReadInt32();
			ProfileSessionVersion = reader.ReadInt32();
			ProfileTrackVersion = reader.ReadInt32();
			ProfileTrackModeStatsVersion = reader.ReadInt32();
		}
		
		// Older files with fewer than nine entries stop after the first six, so later fields are
		// appended, never inserted.
		if (len >= LENGTH)
		{
			ProfileUnlockedItemVersion = reader.ReadInt32();
			ProfileFacebookVersion = reader.ReadInt32();
			ProfileTutorialVersion = reader.ReadInt32();
		}
	}
}
