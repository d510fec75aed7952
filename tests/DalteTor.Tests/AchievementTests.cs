/*
 * Tests that achievement progress turns into badges, medals and cups, pays coins, shows up on the
 * achievements screen and survives a reload of the profiles. Each test builds the first scene,
 * selects and names a profile slot, and drives the AchievementManager found among live objects.
 * The first test also registers a factory for the achievements scene, loads it by name and runs a
 * frame so the queued load happens before the screen is used.
 */
using UnityEngine;
using Xunit;

public class AchievementTests : EngineTest
{
    private static AchievementManager Manager()
    {
        return (AchievementManager)Object.FindObjectOfType(typeof(AchievementManager));
    }

    private static Profile NamedProfile(int slot)
    {
        Singleton<ProfileManager>.Instance.SetActiveProfile(slot);
        Singleton<ProfileManager>.Instance.ActiveProfile.Name = "Ana";
        return Singleton<ProfileManager>.Instance.ActiveProfile;
    }

    /// <summary>
    /// The achievements scene: the screen with its "Panel" and a row prefab holding the widgets
    /// each row fills in.
    /// </summary>
    private static AchievementsScreen AchievementsScene()
    {
        // The root stays inactive until achievementParent and achievementPrefab are assigned;
        // Unity wakes the components of an inactive object only when it is activated.
        GameObject root = new GameObject("Profile_Achievements_Scene");
        root.SetActive(false);
        AchievementsScreen screen = root.AddComponent<AchievementsScreen>();
        Child(root, "Panel", typeof(UIDraggablePanel));
        screen.achievementParent = Child(root, "Rows");
        // The row has no parent and is turned into a prefab asset, so it lives out of the scene
        // and only its copies under Rows are live.
        GameObject row = Child(null, "Row");
        row.SetActive(false);
        Child(row, "Name", typeof(UILabel));
        Child(row, "Description", typeof(UILabel));
        foreach (string tier in new[] { "Badge", "Medal" })
        {
            GameObject group = Child(row, tier);
            Child(group, tier + "Icon", typeof(UISprite));
            Child(group, "Label", typeof(UILabel));
        }
        Child(row, "CupIcon", typeof(UISprite));
        screen.achievementPrefab = Engine.Prefab(row);
        root.SetActive(true);
        return screen;
    }

    [Fact]
    public void ProgressEarnsBadgesThenAMedalAndACupPaysCoinsListsTheRowAndIsSaved()
    {
        FirstScene.Create();
        AchievementsScreen screen = null;
        // The lambda stores the screen it builds, so the test holds the same instance the engine
        // creates when the level loads.
        scenes["Profile_Achievements_Scene"] = () => (screen = AchievementsScene()).gameObject;
        Application.LoadLevel("Profile_Achievements_Scene");
        RunFrames(1);
        Profile profile = NamedProfile(1);
        AchievementManager manager = Manager();

        // A venue a badge, two badges a medal, two medals the cup; 10, 50 and 200 coins.
        manager.AddProgressToAchievement("ACH64", 1);
        Assert.Equal(1, profile.GetAchievementByID("ACH64").Badges);
        Assert.Equal(10, profile.CoinsEarned);
        // Two badges make a medal: the count drops back to 0 and coins reach 10 + 10 + 50 = 70.
        manager.AddProgressToAchievement("ACH64", 1);
        Assert.Equal(0, profile.GetAchievementByID("ACH64").Badges);
        Assert.Equal(1, profile.GetAchievementByID("ACH64").Medals);
        // Two more badges become a second medal, and the two medals become the cup: 4 badges at
        // 10, 2 medals at 50 and a cup at 200 give 340.
        manager.AddProgressToAchievement("ACH64", 2);
        Assert.Equal(4 * 10 + 2 * 50 + 200, profile.CoinsEarned);

        screen.Setup(null);
        Transform rows = screen.achievementParent.transform;
        Assert.Equal(manager.achievements.Count, rows.GetChildCount());
        int index = manager.achievements.FindIndex(a => a.id == "ACH64");
        Transform venues = rows.GetChild(index);
        Assert.Equal("Venue Collector", venues.Find("Name").GetComponent<UILabel>().text);
        // Each row sits at the same index as its achievement in manager.achievements; after the
        // cup took both medals, the medal count starts again at 0 of 2.
        Assert.Equal("0 / 2", venues.Find("Medal/Label").GetComponent<UILabel>().text);
        Assert.Equal(Color.white, venues.Find("CupIcon").GetComponent<UISprite>().color);
        // The row before ACH64 has earned no cup, so its cup icon is drawn at 0.25 alpha instead
        // of white.
        Assert.Equal(0.25f, rows.GetChild(index - 1).Find("CupIcon").GetComponent<UISprite>().color.a);

        // Clearing the singleton's static instance makes the next access build a fresh
        // ProfileManager, so the profile read back is the saved one, not the object in memory.
        SetStatic(typeof(Singleton<ProfileManager>), "instance", null);
        Profile loaded = Singleton<ProfileManager>.Instance.GetProfile(1);
        Assert.Equal(1, loaded.GetAchievementByID("ACH64").Cups);
        Assert.Equal(340, loaded.CoinsEarned);
    }

    [Fact]
    public void SetEarnsOneBadgeARoundAtItsTargetAndAddCarriesTheRemainder()
    {
        FirstScene.Create();
        Profile profile = NamedProfile(0);
        AchievementManager manager = Manager();

        // Neither value reaches its badge target yet: 9 for ACH41 and 7000 for ACH16.
        manager.SetProgressToAchievement("ACH41", 9);
        manager.AddProgressToAchievement("ACH16", 7000);
        Assert.Equal(0, profile.GetAchievementByID("ACH41").Badges + profile.GetAchievementByID("ACH16").Badges);
        Assert.False(manager.GetAchievementEarned("ACH41"));

        manager.SetProgressToAchievement("ACH41", 10);
        // Setting ACH41 to 15 earns no second badge in the same round, while ACH16 reaches 7000 +
        // 25000 = 32000, which gives 3 badges and 2000 left over, so its target works out to
        // 10000.
        manager.SetProgressToAchievement("ACH41", 15);
        manager.AddProgressToAchievement("ACH16", 25000);
        Assert.Equal(1, profile.GetAchievementByID("ACH41").Badges);
        Assert.Equal(3, profile.GetAchievementByID("ACH16").Badges);
        Assert.Equal(2000f, profile.GetAchievementByID("ACH16").CurrentBadgeProgress);
        Assert.True(manager.GetAchievementEarned("ACH41") && manager.GetAchievementEarned("ACH16"));

        // Clearing the round's earned flags is what lets ACH41 earn another badge when its
        // progress is set again.
        manager.ResetEarnedThisRound();
        Assert.False(manager.GetAchievementEarned("ACH41"));
        manager.SetProgressToAchievement("ACH41", 20);
        // A gameplay-only achievement keeps counting badges: no medal.
        Assert.Equal(2, profile.GetAchievementByID("ACH41").Badges);
        Assert.Equal(0, profile.GetAchievementByID("ACH41").Medals);
        // Five badges in all, 2 for ACH41 and 3 for ACH16, at 10 coins each.
        Assert.Equal(2 * 10 + 3 * 10, profile.CoinsEarned);
    }
}
