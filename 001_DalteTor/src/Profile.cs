/*
 * Holds one player's saved data: personal details, coins, the tutorial flag, options, per-track
 * stats, play sessions, achievements and unlocked shop items, and writes it to or reads it from a
 * binary stream. Save writes the current layout (SAVE_VERSION 3), and Load picks a reader by the
 * version in the SaveHelper header that the caller has already read. The field order in Save and
 * in the version-3 branch of Load must stay identical. Unlocked items also hold the equipment
 * state: each item carries an IsEquipped flag, and items are grouped by the first letter of their
 * ID, "t" for themes, "v" for venues and "c" for costumes.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class Profile : IGameSerialize
{
    /// <summary>
    /// Written into new saves by ProfileManager.CreateSaveHelper; Load compares the stored version
    /// against 3, then 1, then 2.
    /// </summary>
    public static readonly int SAVE_VERSION = 3;
    /// <summary>
    /// These defaults are used for new profiles and for version-1 saves, which stored no personal
    /// details.
    /// </summary>
    public static readonly int DEFAULT_AGE = 30;
    public static readonly int DEFAULT_WEIGHT = 65;
    public static readonly int DEFAULT_HEIGHT = 160;
    public static readonly bool DEFAULT_GENDER_MALE = true;

    public Profile()
    {
        Name = string.Empty;
        Age = DEFAULT_AGE;
        Height = DEFAULT_HEIGHT;
        Weight = DEFAULT_WEIGHT;
        Male = DEFAULT_GENDER_MALE;
    }
	
    /// <summary>
    /// Gets or sets the nick name of the profile.
    /// </summary>
    public string Name { get; set; }
	
	public int Age { get; set; }
	
	public int Weight { get; set; }
	
	public int Height { get; set; }
	
	public bool Male { get; set; }

    /// <summary>
    /// Gets a list of play sessions stored for this profile.
    /// </summary>
    public List<ProfileSession> Sessions
    {
        get { return profileSessions; }
    }

    /// <summary>
    /// Gets a list of tracks stored for this profile.
    /// </summary>
    public List<ProfileTrack> Tracks
    {
        get { return profileTracks;  }
    }

    /// <summary>
    /// Gets this profile's options.
    /// </summary>
    public ProfileOptions Options
    {
        get { return profileOptions; }
    }

    public ProfileTutorial Tutorial
    {
        get { return profileTutorial; }
    }

    /// <summary>
    /// Gets the Facebook options.
    /// </summary>
    public ProfileFacebook Facebook
    {
        get { return profileFacebook; }
    }

    public ProfileShop Shop
    {
        get { return profileShop; }
    }

    /// <summary>
    /// Gets whether the profile is valid for use.
    /// </summary>
    public bool IsValid
    {
        // A profile is usable only once it has a non-empty name; ProfileManager saves the outgoing
        // profile on a slot switch only when this is true.
        get { return !string.IsNullOrEmpty(Name); }
    }
	
	public int CoinsEarned
	{
		get{ return coinsEarned; }
		set{ coinsEarned = value; }
	}
    public bool HasCompletedTutorial
    {
        get { return hasCompletedTutorial; }
        set { hasCompletedTutorial = value; }
    }
	
	public List<ProfileUnlockedItem> UnlockedItems
	{
		get{ return unlockedItems; }
		set{ unlockedItems = value; }
	}
	
	/// <summary>
	/// Linear search by exact, case-sensitive ID; the equipped state is not considered.
	/// </summary>
	public bool IsItemUnlocked(string itemID)
	{
		foreach(ProfileUnlockedItem item in unlockedItems)
		{
			if(item.ID == itemID)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Duplicates are ignored: the item is appended only if no existing entry has the same ID, and
	/// a new entry starts unequipped, so unlocking does not change what is worn.
	/// </summary>
	public void AddNewItemUnlocked(string itemID)
	{
		ProfileUnlockedItem newItem = new ProfileUnlockedItem();
		newItem.ID = itemID;
		newItem.IsEquipped = false;
		
		bool alreadyUnlocked = false;
		
		for(int i = 0; i < unlockedItems.Count; i++)
		{
			if(unlockedItems[i].ID == itemID)
			{
				alreadyUnlocked = true;
			}
		}
		
		if(!alreadyUnlocked)
		{
        	unlockedItems.Add(newItem);
		}
	}
	
	/// <summary>
	/// Returns the first equipped item, in list order, whose ID starts with the prefix, or null
	/// when nothing matches; e.g. with "themeDefault" equipped, GetActiveItem("t") returns it.
	/// </summary>
	public ProfileUnlockedItem GetActiveItem(string beginsWith)
	{
		foreach(ProfileUnlockedItem item in unlockedItems)
		{
			if(item.ID.StartsWith(beginsWith) && item.IsEquipped)
			{
				return item;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Unequips every item whose ID starts with "t" and equips the one whose ID equals id. If id is
	/// not among the unlocked items, no theme ends up equipped. Items with other prefixes are
	/// untouched.
	/// </summary>
	public void SetThemeAsEquipped(string id)
	{
		foreach(ProfileUnlockedItem item in unlockedItems)
		{
			if(item.ID.StartsWith("t"))
			{
				item.IsEquipped = false;
				
				if(item.ID == id)
				{
					item.IsEquipped = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Same scheme as SetThemeAsEquipped, for IDs starting with "v".
	/// </summary>
	public void SetVenueAsEquipped(string id)
	{
		foreach(ProfileUnlockedItem item in unlockedItems)
		{
			if(item.ID.StartsWith("v"))
			{
				item.IsEquipped = false;
				
				if(item.ID == id)
				{
					item.IsEquipped = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Same scheme for IDs starting with "c"; Game_CharacterSelector reads the result back through
	/// GetActiveItem("c").
	/// </summary>
	public void SetCostumeAsEquipped(string id)
	{
		foreach(ProfileUnlockedItem item in unlockedItems)
		{
			if(item.ID.StartsWith("c"))
			{
				item.IsEquipped = false;
				
				if(item.ID == id)
				{
					item.IsEquipped = true;
				}
			}
		}
	}

    /// <summary>
    /// Gets the track with an ID string or creates a new instance and adds it to the list.
    /// </summary>
    public ProfileTrack GetTrackByIDString(string idString)
    {
        // Find-or-create: a missing track is added to the profile's list, so it is written on the
        // next Save even if nothing is ever recorded in it.
        ProfileTrack track = Tracks.Find(obj => obj.ID == idString);

        if (track == null)
        {
            track = new ProfileTrack();
            track.ID = idString;
            this.profileTracks.Add(track);
        }

        return track;
    }

    /// <summary>
    /// Adds the durations of all the play sessions together.
    /// </summary>
    /// <returns>The total play time in seconds.</returns>
    public double GetTotalPlayTime()
    {
        // Sums DurationSeconds over every session and returns 0 when there are none; e.g. sessions
        // of 90.5 and 30 seconds give 120.5.
        double totalSeconds = 0;

        foreach (ProfileSession profileSession in Sessions)
        {
            totalSeconds += profileSession.DurationSeconds;
        }

        return totalSeconds;
    }

    /// <summary>
    /// Clear all of this profiles content - it is being force overridden with new data.
    /// </summary>
    private void Reset()
    {
        // Options and the tutorial, Facebook and shop objects are not cleared. Load overwrites the
        // scalar sections.
        profileSessions.Clear();
        profileTracks.Clear();
        profileAchievementMap.Clear();
        unlockedItems.Clear();
    }

    /// <summary>
    /// Gets or creates an achievement instance with an id.
    /// </summary>
    public ProfileAchievement GetAchievementByID(string id)
    {
        // Created on first request, so callers always get an instance; the new entry becomes part
        // of the saved achievement map.
        if (!profileAchievementMap.ContainsKey(id))
        {
            profileAchievementMap[id] = new ProfileAchievement(id);
			
        }

        return profileAchievementMap[id];
    }

    #region Serialization

    /// <summary>
    /// Layout: name, age, height, weight, gender flag, coins and tutorial flag, then the options,
    /// tutorial and Facebook sections, then count-prefixed lists of tracks, sessions, achievements
    /// and unlocked items. Each count is written just before its items so Load knows how many to
    /// read. ProfileShop is not part of the stream.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        writer.Write(Name);
		writer.Write(Age);
		writer.Write(Height);
		writer.Write(Weight);
		writer.Write(Male);
		writer.Write(coinsEarned);
        writer.Write(hasCompletedTutorial);

        profileOptions.Save(writer);
        profileTutorial.Save(writer);
        profileFacebook.Save(writer);

        writer.Write(profileTracks.Count);

        foreach (ProfileTrack track in Tracks)
        {
            track.Save(writer);
        }

        writer.Write(profileSessions.Count);

        foreach (ProfileSession session in Sessions)
        {
            session.Save(writer);
        }

        writer.Write(profileAchievementMap.Count);

        foreach (ProfileAchievement profileAchievement in profileAchievementMap.Values)
        {
            profileAchievement.Save(writer);
        }
		
		 writer.Write(unlockedItems.Count);

        foreach (ProfileUnlockedItem profileUnlockedItem in unlockedItems)
        {
            profileUnlockedItem.Save(writer);
        }
    }

    public void Load(BinaryReader reader, SaveHelper saveHelper)
    {
        // The lists are emptied first, so loading into an existing profile replaces its tracks,
        // sessions, achievements and unlocked items instead of adding to them. With a version
        // other than 1, 2 or 3 nothing is read, and the profile keeps its scalar values and the
        // emptied lists.
        Reset();

        if (saveHelper.ProfileVersion == SAVE_VERSION)
        {
            Name = reader.ReadString();
			Age = reader.ReadInt32();
			Height = reader.ReadInt32();
			Weight = reader.ReadInt32();
			Male = reader.ReadBoolean();
			CoinsEarned = reader.ReadInt32();
			HasCompletedTutorial = reader.ReadBoolean();

            profileOptions.Load(reader, saveHelper);
            profileTutorial.Load(reader, saveHelper);
            profileFacebook.Load(reader, saveHelper);

            int trackCount = reader.ReadInt32();

            for (int i = 0; i < trackCount; ++i)
            {
                ProfileTrack track = new ProfileTrack();
                track.Load(reader, saveHelper);
                this.profileTracks.Add(track);
            }

            int sessionCount = reader.ReadInt32();

            for (int i = 0; i < sessionCount; ++i)
            {
                ProfileSession session = new ProfileSession();
                session.Load(reader, saveHelper);
                this.profileSessions.Add(session);
            }

            int achievementCount = reader.ReadInt32();

            for (int i = 0; i < achievementCount; ++i)
            {
                ProfileAchievement profileAchievement = new ProfileAchievement();
                profileAchievement.Load(reader, saveHelper);

                // When two achievements share an ID the first one read is kept; later ones are
                // still read so the stream stays aligned.
                if (!profileAchievementMap.ContainsKey(profileAchievement.ID))
                {
                    profileAchievementMap[profileAchievement.ID] = profileAchievement;
                }
            }
			
			int unlockedItemsCount = reader.ReadInt32();

            for (int i = 0; i < unlockedItemsCount; ++i)
            {
                ProfileUnlockedItem profileUnlockedItem = new ProfileUnlockedItem();
                profileUnlockedItem.Load(reader, saveHelper);
                unlockedItems.Add(profileUnlockedItem);
            }

        }
        else if (saveHelper.ProfileVersion == 1)
        {
            LoadVersion1(reader, saveHelper);
        }
        else if (saveHelper.ProfileVersion == 2)
        {
            LoadVersion2(reader, saveHelper);
        }
    }

    /// <summary>
    /// Version-1 layout: name, coins, options, then the track, session and achievement lists. It
    /// had no personal details, tutorial, Facebook or unlocked-item sections, so the tutorial and
    /// Facebook objects keep their current values and the personal details get defaults below.
    /// </summary>
    private void LoadVersion1(BinaryReader reader, SaveHelper saveHelper)
    {
        Name = reader.ReadString();
		CoinsEarned = reader.ReadInt32();

        profileOptions.Load(reader, saveHelper);

        int trackCount = reader.ReadInt32();

        for (int i = 0; i < trackCount; ++i)
        {
            ProfileTrack track = new ProfileTrack();
            track.Load(reader, saveHelper);
            this.profileTracks.Add(track);
        }

        int sessionCount = reader.ReadInt32();

        for (int i = 0; i < sessionCount; ++i)
        {
            ProfileSession session = new ProfileSession();
            session.Load(reader, saveHelper);
            this.profileSessions.Add(session);
        }

        int achievementCount = reader.ReadInt32();

        for (int i = 0; i < achievementCount; ++i)
        {
            ProfileAchievement profileAchievement = new ProfileAchievement();
            profileAchievement.Load(reader, saveHelper);

            if (!profileAchievementMap.ContainsKey(profileAchievement.ID))
            {
                profileAchievementMap[profileAchievement.ID] = profileAchievement;
            }
        }

        // Players from version-1 saves are treated as having finished the tutorial.
        hasCompletedTutorial = true;
		
		Age = DEFAULT_AGE;
		Height = DEFAULT_HEIGHT;
		Weight = DEFAULT_WEIGHT;
		Male = DEFAULT_GENDER_MALE;
    }

    /// <summary>
    /// The version-2 layout matches version 3 up to and including the options. It has no tutorial
    /// or Facebook sections before the track list and no unlocked-item list at the end, so
    /// unlockedItems stays empty after Reset.
    /// </summary>
    private void LoadVersion2(BinaryReader reader, SaveHelper saveHelper)
    {
        Name = reader.ReadString();
		
		Age = reader.ReadInt32();
		Height = reader.ReadInt32();
		Weight = reader.ReadInt32();
		Male = reader.ReadBoolean();
		CoinsEarned = reader.ReadInt32();
		HasCompletedTutorial = reader.ReadBoolean();

        profileOptions.Load(reader, saveHelper);

        int trackCount = reader.ReadInt32();

        for (int i = 0; i < trackCount; ++i)
        {
            ProfileTrack track = new ProfileTrack();
            track.Load(reader, saveHelper);
            this.profileTracks.Add(track);
        }

        int sessionCount = reader.ReadInt32();

        for (int i = 0; i < sessionCount; ++i)
        {
            ProfileSession session = new ProfileSession();
            session.Load(reader, saveHelper);
            this.profileSessions.Add(session);
        }

        int achievementCount = reader.ReadInt32();

        for (int i = 0; i < achievementCount; ++i)
        {
            ProfileAchievement profileAchievement = new ProfileAchievement();
            profileAchievement.Load(reader, saveHelper);

            if (!profileAchievementMap.ContainsKey(profileAchievement.ID))
            {
                profileAchievementMap[profileAchievement.ID] = profileAchievement;
            }
        }
    }
    #endregion
      
    #region Members

    private int coinsEarned;
    private bool hasCompletedTutorial;
    private List<ProfileSession> profileSessions = new List<ProfileSession>();
    private List<ProfileTrack> profileTracks = new List<ProfileTrack>();
    private ProfileOptions profileOptions = new ProfileOptions();
    /// <summary>
    /// Keyed by achievement ID; Save writes only the values, and Load rebuilds the keys from each
    /// achievement's ID.
    /// </summary>
    private Dictionary<string, ProfileAchievement> profileAchievementMap = new Dictionary<string, ProfileAchievement>();
    private ProfileShop profileShop = new ProfileShop();
    private ProfileTutorial profileTutorial = new ProfileTutorial();
    private ProfileFacebook profileFacebook = new ProfileFacebook();
	
	/// <summary>
	/// A single store for unlocks and equipment; the "t", "v" or "c" ID prefix decides which equip
	/// method and which GetActiveItem prefix apply.
	/// </summary>
	private List<ProfileUnlockedItem> unlockedItems = new List<ProfileUnlockedItem>();
    #endregion
}
