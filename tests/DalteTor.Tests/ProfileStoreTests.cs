/*
 * Checks the profile save files directly, where each slot is the file UserData<slot>.data in the
 * save folder. One test saves a profile, rebuilds the manager and reads it back with many kinds of
 * fields intact. Another writes an older-format file by hand and loads it, and a third shows that
 * the temporary profile writes nothing. Reload clears the singleton's static instance so that the
 * next Instance access builds a new manager that has to read from disk.
 */
using System;
using System.IO;
using BeatPlacer.Data;
using Xunit;

public class ProfileStoreTests : EngineTest
{
    private string SlotFile(int slot)
    {
        // Slot 2 maps to "UserData2.data".
        return Path.Combine(SaveFolder(), "UserData" + slot + ".data");
    }

    private static ProfileManager Reload()
    {
        // Without nulling this field, Instance would return the same manager with its profiles
        // still in memory, and the check would prove nothing about the file.
        SetStatic(typeof(Singleton<ProfileManager>), "instance", null);
        return Singleton<ProfileManager>.Instance;
    }

    [Fact]
    public void AProfileIsSavedToItsSlotAndLoadedBack()
    {
        ProfileManager manager = Singleton<ProfileManager>.Instance;
        manager.SetActiveProfile(2);
        Profile profile = manager.ActiveProfile;
        profile.Name = "Ana";
        profile.Age = 41;
        profile.CoinsEarned = 350;
        profile.Options.MusicVolume = 35;
        ProfileTrackModeStats stats = profile.GetTrackByIDString("DUB_FX_FLOW").GetStatsForMode(WorkoutMode.Interval);
        stats.BestScore = 9000;
        stats.BestBeatStreak = 31;
        profile.Sessions.Add(new ProfileSession { StartDateTime = new DateTime(2026, 12, 1, 18, 0, 0), DurationSeconds = 610.5, CaloriesBurnt = 88.25f });
        profile.GetAchievementByID("ACH05").Badges = 3;
        profile.GetAchievementByID("ACH05").CurrentBadgeProgress = 0.5f;
        profile.AddNewItemUnlocked("venueDisco");
        profile.SetVenueAsEquipped("venueDisco");
        // One save of slot 2 writes everything set above; no other slot is written.
        manager.SaveActiveProfile();

        Profile loaded = Reload().GetProfile(2);

        Assert.Equal("Ana", loaded.Name);
        Assert.Equal(41, loaded.Age);
        Assert.Equal(350, loaded.CoinsEarned);
        Assert.Equal(35, loaded.Options.MusicVolume);
        ProfileTrackModeStats loadedStats = loaded.GetTrackByIDString("DUB_FX_FLOW").GetStatsForMode(WorkoutMode.Interval);
        Assert.Equal(9000, loadedStats.BestScore);
        Assert.Equal(31, loadedStats.BestBeatStreak);
        Assert.Equal(new DateTime(2026, 12, 1, 18, 0, 0), loaded.Sessions[0].StartDateTime);
        Assert.Equal(88.25f, loaded.Sessions[0].CaloriesBurnt);
        Assert.Equal(3, loaded.GetAchievementByID("ACH05").Badges);
        Assert.Equal(0.5f, loaded.GetAchievementByID("ACH05").CurrentBadgeProgress);
        // The equipped venue comes back through GetActiveItem with the key "v".
        Assert.Equal("venueDisco", loaded.GetActiveItem("v").ID);
        // Slot 0 was never saved, so a fresh manager reports it as not valid.
        Assert.False(Reload().GetProfile(0).IsValid);

        // Loading the same file again into the already loaded profile must replace its lists
        // rather than add to them, so there is still one session and one unlocked item.
        using (BinaryReader reader = new BinaryReader(File.OpenRead(SlotFile(2))))
        {
            SaveHelper saveHelper = new SaveHelper();
            saveHelper.Load(reader);
            loaded.Load(reader, saveHelper);
        }
        Assert.Single(loaded.Sessions);
        Assert.Single(loaded.UnlockedItems);
    }

    [Fact]
    public void AFileWithTheOlderSixEntryHeaderLoadsItsProfile()
    {
        Reload();
        // The file is written field by field: a count of 6 and six version ints, then a string,
        // three ints, a bool, an int, a bool, four option ints and three trailing zero ints. The
        // assertions tie "Old Timer" to the name, 52 to age, false to Male, 75 to coins and the
        // second option, 70, to sound effects volume.
        using (BinaryWriter writer = new BinaryWriter(File.Create(SlotFile(1))))
        {
            writer.Write(6);
            foreach (int version in new[] { 2, 1, 1, 1, 1, 1 })
            {
                writer.Write(version);
            }
            writer.Write("Old Timer");
            writer.Write(52);
            writer.Write(181);
            writer.Write(90);
            writer.Write(false);
            writer.Write(75);
            writer.Write(true);
            foreach (int option in new[] { 60, 70, 2, 3 })
            {
                writer.Write(option);
            }
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
        }

        Profile loaded = Reload().GetProfile(1);

        Assert.Equal("Old Timer", loaded.Name);
        Assert.Equal(52, loaded.Age);
        Assert.False(loaded.Male);
        Assert.Equal(75, loaded.CoinsEarned);
        Assert.Equal(70, loaded.Options.SoundEffectsVolume);
    }

    [Fact]
    public void TheTemporaryProfileIsNeverWritten()
    {
        ProfileManager manager = Singleton<ProfileManager>.Instance;
        // Neither saving the temporary profile nor switching to slot 3 may create any file, so the
        // save folder stays empty.
        manager.SetTemporaryProfile();
        manager.ActiveProfile.Name = "Quickplay";
        manager.SaveActiveProfile();
        manager.SetActiveProfile(3);

        Assert.Empty(Directory.GetFiles(SaveFolder()));
    }
}
