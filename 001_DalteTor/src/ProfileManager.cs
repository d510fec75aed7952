/*
 * Owns the fixed set of profile slots, loads each slot's save file at start-up and writes the
 * active profile back to disk. Init creates the save folder and the slots, loads every file that
 * exists, then activates slot 0; later calls switch slots and save the outgoing profile if it has
 * a name. Each file starts with a SaveHelper header holding the current version of every
 * serialised type, followed by the profile data, and the Load methods consult that header to pick
 * a layout. A temporary profile replaces the active one in memory only and is never written.
 */
using System.IO;
using UnityEngine;

public class ProfileManager : Singleton<ProfileManager>
{
    /// <summary>
    /// Slot count; save files are numbered 0 to MAX_PROFILES - 1.
    /// </summary>
    private const int MAX_PROFILES = 4;

    private Profile[] profiles;
    private Profile activeProfile;
    private string profileSavePath;
    private string profileSaveFilename;
    /// <summary>
    /// True while the active profile was made by SetTemporaryProfile; SaveActiveProfile does
    /// nothing while it is set.
    /// </summary>
    private bool isTemporaryProfile = false;


    #region Properties

    public int MaxProfiles
    {
        get { return MAX_PROFILES; }
    }

    public Profile ActiveProfile
    {
        get { return activeProfile; }
    }

    #endregion

    #region Memebers

    /// <summary>
    /// Stamps the current SAVE_VERSION of each serialised type into the header written ahead of
    /// every save.
    /// </summary>
    private SaveHelper CreateSaveHelper()
    {
        return new SaveHelper()
        {
            ProfileVersion = Profile.SAVE_VERSION,
            ProfileAchievementsVersion = ProfileAchievement.SAVE_VERSION,
            ProfileOptionsVersion = ProfileOptions.SAVE_VERSION,
            ProfileSessionVersion = ProfileSession.SAVE_VERSION,
            ProfileTrackVersion = ProfileTrack.SAVE_VERSION,
            ProfileTrackModeStatsVersion = ProfileTrackModeStats.SAVE_VERSION,
            ProfileUnlockedItemVersion = ProfileUnlockedItem.SAVE_VERSION,
            ProfileFacebookVersion = ProfileFacebook.SAVE_VERSION,
            ProfileTutorialVersion = ProfileTutorial.SAVE_VERSION
        };
    }
	
	/// <summary>
	/// Seeds the default theme, venue and costume and equips them, but only when the profile has no
	/// unlocked items, so calling it again on a populated profile changes nothing.
	/// </summary>
	public void SetInitialShopItems(bool save)
	{
		if(activeProfile.UnlockedItems.Count == 0)
		{
			activeProfile.AddNewItemUnlocked("themeDefault");
			activeProfile.AddNewItemUnlocked("venueDefault");
			activeProfile.AddNewItemUnlocked("clothesDefault1");
			
			activeProfile.SetThemeAsEquipped("themeDefault");
			activeProfile.SetVenueAsEquipped("venueDefault");
			activeProfile.SetCostumeAsEquipped("clothesDefault1");
		}
		
		if(save)
		{
        	SaveActiveProfile();
		}
	}

    private string GetSavePathForProfile(int profileNo)
    {
        // E.g. slot 2 gives "<persistentDataPath>/BeatBoxer/UserData2.data".
        return string.Format("{0}/UserData{1}.data", profileSavePath, profileNo);
    }
    #endregion

    #region IGameMonoBehaviour methods

    protected override void Init()
    {
		
        profileSavePath = string.Format("{0}/{1}", Application.persistentDataPath, "BeatBoxer");

        if (!Directory.Exists(profileSavePath))
        {
            Directory.CreateDirectory(profileSavePath);
        }
		
        // Create profiles
        profiles = new Profile[MAX_PROFILES];

        for (int i = 0; i < MAX_PROFILES; ++i)
        {
            profiles[i] = new Profile();
        }

        // Load profiles
        LoadProfiles();

        // First profile is the default to use
        SetActiveProfile(0);
    }

    #endregion

    #region Public methods
	
    public void SetActiveProfile(int profileNumber)
    {
        // Save the active profile
        if (activeProfile != null && activeProfile.IsValid)
        {
            SaveActiveProfile();
        }

        // An index outside 0 to MAX_PROFILES - 1 throws here, after the outgoing profile has been
        // saved; GetProfile returns null instead.
        activeProfile = profiles[profileNumber];
        profileSaveFilename = GetSavePathForProfile(profileNumber);
        isTemporaryProfile = false;
    }

    public Profile GetProfile(int profileNumber)
    {
        if (profileNumber >= 0 && profileNumber < MAX_PROFILES)
        {
            return profiles[profileNumber];
        }

        return null;
    }

    /// <summary>
    /// Sets the current profile as a temporary profile - new data overwrites the previous temp data and the data is not saved when changing profiles or quitting the game.
    /// </summary>
    public void SetTemporaryProfile()
    {
        activeProfile = new Profile();
        // Passes false because isTemporaryProfile is still false at this point: saving now would
        // write the new blank profile over the previously active slot's file.
        SetInitialShopItems(false);
        isTemporaryProfile = true;
    }

    public void SaveActiveProfile()
    {
        if (!isTemporaryProfile)
        {
            SaveHelper saveHelper = CreateSaveHelper();

            // FileMode.Create overwrites an existing file, so each save replaces the slot's file
            // entirely.
            using (FileStream fileStream = new FileStream(profileSaveFilename, FileMode.Create, FileAccess.Write))
            {
                using (BinaryWriter writer = new BinaryWriter(fileStream))
                {
                    saveHelper.Save(writer);
                    activeProfile.Save(writer);
                }
            }
        }
    }

    #endregion

    #region Private methods

    private void LoadProfiles()
    {
        for (int profileNo = 0; profileNo < MAX_PROFILES; ++profileNo)
        {
            string filepath = GetSavePathForProfile(profileNo);

            if (File.Exists(filepath))
            {
                using (FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader reader = new BinaryReader(fileStream))
                    {
                        SaveHelper saveHelper = new SaveHelper();
                        // The header must be read first; it tells Profile.Load which layout
                        // follows.
                        saveHelper.Load(reader);

                        profiles[profileNo].Load(reader, saveHelper);
                    }
                }
            }
        }
    }


    #endregion
}
