/*
 * Builds the profile select, main menu and profile stats screens as inactive widget trees,
 * activates them, and drives them the way a player would: pressing boxes, typing names, picking
 * combo values, pressing keys and running frames. MenuTest holds the building and lookup helpers.
 * MenuScreenTests assembles each scene and checks three things: the labels the screens fill in,
 * the levels they load into loadedLevels, and the profile a fresh ProfileManager returns
 * afterwards. Each test starts from a cleared GameManager instance and an empty clipboard, and its
 * asserts follow the screen's call order.
 */
using System;
using BeatPlacer.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// Menu scenes built as Unity loads them: the widgets a screen looks up by name under an inactive
/// root, which is then activated.
/// </summary>
public abstract class MenuTest : EngineTest
{
    /// <summary>
    /// Clears the cached GameManager instance and the clipboard so that no game mode or pasted text
    /// carries over from an earlier test.
    /// </summary>
    protected MenuTest()
    {
        SetStatic(typeof(Singleton<GameManager>), "instance", null);
        TextEditor.clipboard = string.Empty;
    }

    /// <summary>
    /// The root is deactivated before the screen component is added, so the component's Awake and
    /// OnEnable wait until the test has built the child widgets the screen looks up by name.
    /// </summary>
    protected static T Scene<T>(string name) where T : Component
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root.AddComponent<T>();
    }

    /// <summary>
    /// One frame after activation lets the screen's Start run, so its labels and boxes are filled
    /// in before the caller asserts on them.
    /// </summary>
    protected static T Activate<T>(T screen) where T : Component
    {
        screen.gameObject.SetActive(true);
        RunFrames(1);
        return screen;
    }

    protected static UISelectableBox Box(GameObject parent, string name)
    {
        return Child(parent, name, typeof(UISelectableBox)).GetComponent<UISelectableBox>();
    }

    protected static GameObject Label(GameObject parent, string name)
    {
        return Child(parent, name, typeof(UILabel));
    }

    /// <summary>
    /// Each picker is a "ComboBox_&lt;name&gt;" object holding a "Popup List" child with the scroll
    /// list; Pick builds the same path to set a selection.
    /// </summary>
    protected static void Pickers(GameObject parent, params string[] names)
    {
        foreach (string name in names)
        {
            Child(Child(parent, "ComboBox_" + name), "Popup List", typeof(UIPopupScrollList));
        }
    }

    protected static void Tabs(GameObject parent, params string[] names)
    {
        foreach (string name in names)
        {
            // Each tab gets a "Sprite_BG" child sprite, whose spriteName the stats test reads to
            // see which tab is active.
            Child(Child(parent, name, typeof(UISelectableBox), typeof(UITab)), "Sprite_BG", typeof(UISprite));
        }
    }

    protected static T Widget<T>(Component owner, string path) where T : MonoBehaviour
    {
        return GUIHelper.FindWidgetByName<T>(owner.transform, path);
    }

    protected static GameObject Find(Component owner, string path)
    {
        return GUIHelper.FindGameObjectByName(owner.transform, path);
    }

    protected static string Text(Component owner, string path)
    {
        return Widget<UILabel>(owner, path).text;
    }

    protected static void Press(Component owner, string path)
    {
        Widget<UISelectableBox>(owner, path).Pressed();
    }

    /// <summary>
    /// Setting selection directly takes the place of opening the list and scrolling to a value; the
    /// value is passed as the text the list would show, such as "2.10m".
    /// </summary>
    protected static void Pick(Component owner, string picker, string selection)
    {
        Widget<UIPopupScrollList>(owner, "ComboBox_" + picker + "/Popup List").selection = selection;
    }

    /// <summary>
    /// An empty clipboard starts no check; a pasted code is checked through the service stand-in,
    /// which answers as a failed request.
    /// </summary>
    protected static void PasteACodeTheServiceRejects(Component screen, string button, string message)
    {
        // The first press comes with the clipboard still empty from the constructor, so the
        // message label must stay blank.
        Press(screen, button);
        Assert.Equal(string.Empty, Text(screen, message));
        TextEditor.clipboard = "pasted-code";
        Press(screen, button);
        Assert.Equal("pasted-code", FacebookBB.MagicToken);
        Assert.Equal("Invalid code entered. Please try again.", Text(screen, message));
    }

    /// <summary>
    /// Makes the slot the active profile before naming it, so later
    /// Singleton&lt;ProfileManager&gt;.Instance.ActiveProfile reads in tests and screens see this
    /// profile.
    /// </summary>
    protected static Profile Named(int slot, string name)
    {
        Singleton<ProfileManager>.Instance.SetActiveProfile(slot);
        Singleton<ProfileManager>.Instance.ActiveProfile.Name = name;
        Singleton<ProfileManager>.Instance.SetInitialShopItems(false);
        return Singleton<ProfileManager>.Instance.ActiveProfile;
    }

    protected static Profile Saved(int slot)
    {
        // Clearing the cached manager first means the profile is read back through a new Instance
        // and not through the object the screen edited, so asserts check what was kept for the
        // slot.
        SetStatic(typeof(Singleton<ProfileManager>), "instance", null);
        return Singleton<ProfileManager>.Instance.GetProfile(slot);
    }
}

public class MenuScreenTests : MenuTest
{
    /// <summary>
    /// The order matters: the main menu test presses these in turn and expects loadedLevels in the
    /// same order, one level per box.
    /// </summary>
    private static readonly string[] MainMenuBoxes = { "PlayBox", "ProfileStatsBox", "OptionsBox", "GameInfoBox", "SocialHubBox", "ShopBox", "ExitButton" };

    private static ProfileSelectScript ProfileSelectScene()
    {
        ProfileSelectScript screen = Scene<ProfileSelectScript>("Profile_Select_Scene");
        GameObject root = screen.gameObject;
        Child(root, "Panel", typeof(UIPanel));
        Label(root, "TextBoxLabel");
        // Pointing the input's eventReceiver at the root sends Submit to the object that carries
        // ProfileSelectScript.
        Child(root, "NameInput", typeof(UIInput)).GetComponent<UIInput>().eventReceiver = root;
        Box(root, "QuickplayButton");
        screen.profileGroup = Child(root, "Profiles", typeof(UIGroup)).GetComponent<UIGroup>();
        // The fader starts inactive; pressing a free slot is expected to activate it and raise its
        // sprite alpha over the following frames.
        GameObject fader = Child(root, "Fader", typeof(UISprite), typeof(UIFullScreenFader));
        fader.SetActive(false);
        screen.uiFullScreenFader = fader.GetComponent<UIFullScreenFader>();
        // The slot template has no parent and stays inactive, so only the copies the screen makes
        // from profileSelectBoxPrefab appear under the root for Slot to find.
        GameObject slot = Child(null, "ProfileBox");
        slot.SetActive(false);
        slot.AddComponent<UISelectableBox>();
        Label(slot, "Label");
        Label(slot, "Label_Time");
        Child(slot, "Sprite_PlayerImage", typeof(UISprite));
        screen.profileSelectBoxPrefab = Engine.Prefab(slot);

        // The overlay holds all three popups, each inactive until the flow shows it: details, the
        // yes/no question, then the FacebookPopup step.
        GameObject overlay = Child(root, "Overlay", typeof(ProfileSelectOverlay), typeof(ProfileMetricsView));
        Pickers(Popup(overlay, "EnterDetailsPopup", "AcceptButton", "CancelButton"), "Age", "Height", "Weight", "Gender");
        Popup(overlay, "ProvideInfoQuestionPopup", "YesButton", "NoButton");
        GameObject facebook = Popup(overlay, "FacebookPopup", "ConnectButton", "CancelButton");
        Label(facebook, "Header");
        Label(facebook, "DetailLabel");
        Child(facebook, "PreConnectParent");
        // FacebookCode stays hidden until ConnectButton is pressed, which also hides
        // PreConnectParent and DetailLabel.
        GameObject code = Child(facebook, "FacebookCode");
        code.SetActive(false);
        Box(code, "NewCodeButton");
        Label(Box(code, "CodeButton").gameObject, "Label");
        Label(code, "Label_Code");
        return screen;
    }

    /// <summary>
    /// Both EnterDetailsPopup and FacebookPopup hold a CancelButton, so tests that mean the second
    /// one use its full path under FacebookPopup/ButtonParent.
    /// </summary>
    private static GameObject Popup(GameObject overlay, string name, params string[] buttons)
    {
        GameObject popup = Child(overlay, name);
        GameObject parent = Child(popup, "ButtonParent");
        foreach (string button in buttons)
        {
            Label(Box(parent, button).gameObject, "Label");
        }
        popup.SetActive(false);
        return popup;
    }

    /// <summary>
    /// Counts only children named "ProfileBox", so other widgets under the root don't shift the
    /// index; it returns null when there are fewer boxes than index + 1.
    /// </summary>
    private static UISelectableBox Slot(Component screen, int index)
    {
        for (int i = 0; i < screen.transform.GetChildCount(); i++)
        {
            Transform child = screen.transform.GetChild(i);
            // The postfix decrement compares before counting down: for index 1, the first box
            // turns index into 0 without matching, and the second box matches.
            if (child.name == "ProfileBox" && index-- == 0)
            {
                return child.GetComponent<UISelectableBox>();
            }
        }
        return null;
    }

    /// <summary>
    /// A free slot pressed and a name submitted: the question popup is up.
    /// </summary>
    private static ProfileSelectScript NameNewProfile(int slot, string name)
    {
        // The returned screen has the ProvideInfoQuestionPopup showing, ready for YesButton,
        // NoButton or the countdown.
        ProfileSelectScript screen = Activate(ProfileSelectScene());
        Slot(screen, slot).Pressed();
        UIInput input = Widget<UIInput>(screen, "NameInput");
        input.text = name;
        input.Submit();
        return screen;
    }

    [Fact]
    public void AFreeSlotTakesANameThenBodyDetailsAndTheFlowReachesTheMainMenu()
    {
        // 25 * 3600 + 35 * 60 + 30 is 92130 seconds, which the slot shows as hours and minutes,
        // "25:35", dropping the 30 seconds.
        Named(0, "Ana").Sessions.Add(new ProfileSession { DurationSeconds = 25 * 3600 + 35 * 60 + 30 });
        ProfileSelectScript screen = Activate(ProfileSelectScene());
        Assert.Equal("Ana", Text(Slot(screen, 0), "Label"));
        Assert.Equal("25:35", Text(Slot(screen, 0), "Label_Time"));
        Assert.Equal("Free Slot", Text(Slot(screen, 1), "Label"));

        // Pressing a free slot selects the name input, shows the fader and disables the other
        // slots until entry ends.
        Slot(screen, 1).Pressed();
        UIInput input = Widget<UIInput>(screen, "NameInput");
        Assert.True(input.selected && Find(screen, "Fader").activeSelf);
        Assert.False(Slot(screen, 0).enabled);
        Assert.Equal("Please enter your name", Text(screen, "TextBoxLabel"));
        input.text = "Bo";
        input.Submit();
        Assert.True(Find(screen, "ProvideInfoQuestionPopup").activeSelf);
        Press(screen, "YesButton");
        Assert.True(Find(screen, "EnterDetailsPopup").activeSelf);
        // The picked strings come back as numbers in the saved profile: "2.10m" becomes Height 210
        // and "80 kg" becomes Weight 80, and "Female" leaves Male false.
        Pick(screen, "Age", "41");
        Pick(screen, "Height", "2.10m");
        Pick(screen, "Weight", "80 kg");
        Pick(screen, "Gender", "Female");
        Press(screen, "AcceptButton");
        Assert.True(Find(screen, "FacebookPopup").activeSelf);
        Press(screen, "FacebookPopup/ButtonParent/CancelButton");
        // The level load is checked only after one more frame, following the cancel press.
        RunFrames(1);

        Assert.Equal(new[] { "Main_Menu_Scene" }, loadedLevels);
        Profile saved = Saved(1);
        Assert.Equal("Bo", saved.Name);
        Assert.Equal(new[] { 41, 210, 80 }, new[] { saved.Age, saved.Height, saved.Weight });
        Assert.False(saved.Male);
        Assert.Equal("themeDefault", saved.GetActiveItem("t").ID);
    }

    [Fact]
    public void EscapeCancelsNameEntryANamedSlotGoesOnQuickplayToCalibrationALinkedSlotNeedsItsToken()
    {
        // A volume of 40 is expected to reach MusicManager as 0.4f once slot 0 is pressed.
        Named(0, "Ana").Options.MusicVolume = 40;
        Profile linked = Named(3, "Cy");
        linked.Facebook.IsRegistered = true;
        linked.Facebook.AccessToken = "saved-token";
        ProfileSelectScript screen = Activate(ProfileSelectScene());
        string prompt = Text(screen, "TextBoxLabel");
        // Slot 2 is free here, since only slots 0 and 3 were named, so pressing it starts name
        // entry and the fader fades in over the next frames.
        Slot(screen, 2).Pressed();
        RunFrames(5);
        Assert.True(Widget<UISprite>(screen, "Fader").color.a > 0f);

        // Escape is expected to undo all of name entry: the fader alpha back to 0, the original
        // prompt text, and the slots and QuickplayButton enabled again.
        PressKey(KeyCode.Escape);
        Assert.Equal(0f, Widget<UISprite>(screen, "Fader").color.a);
        Assert.Equal(prompt, Text(screen, "TextBoxLabel"));
        Assert.True(Slot(screen, 0).enabled && Widget<UISelectableBox>(screen, "QuickplayButton").enabled);

        // A named slot without a link loads Main_Menu_Scene, the first entry later found in
        // loadedLevels.
        Slot(screen, 0).Pressed();
        Assert.Equal(0.4f, GameObjectSingleton<MusicManager>.Instance.MusicVolume);
        // Quickplay switches the active profile to one named "Quickplay", sets the gameplay mode
        // and loads Calibration_Scene, the second level.
        Press(screen, "QuickplayButton");
        Assert.Equal("Quickplay", Singleton<ProfileManager>.Instance.ActiveProfile.Name);
        Assert.Equal(GameplayMode.Quickplay, Singleton<GameManager>.Instance.CurrentGameplayMode);
        // Slot 3 is linked, so instead of a level load its saved AccessToken is handed to
        // FacebookBB.MagicToken and the FacebookPopup is shown, which disables the slots again.
        Slot(screen, 3).Pressed();
        RunFrames(1);

        Assert.Equal(new[] { "Main_Menu_Scene", "Calibration_Scene" }, loadedLevels);
        Assert.Equal("saved-token", FacebookBB.MagicToken);
        Assert.True(Find(screen, "FacebookPopup").activeSelf);
        Assert.Equal("Facebook Connection", Text(screen, "FacebookPopup/Header"));
        Assert.False(Slot(screen, 0).enabled);
    }

    [Fact]
    public void TheQuestionCountdownGoesToTheMainMenuOnce()
    {
        ProfileSelectScript screen = NameNewProfile(1, "Bo");
        RunFrames(30);
        // Thirty frames into the question popup, the yes label counts down and reads "YES... 9".
        Assert.Equal("YES... 9", Text(screen, "YesButton/Label"));

        // When the countdown runs out it moves to the main menu, and the single entry in
        // loadedLevels shows it does so once even though frames keep running.
        RunFrames(600);

        Assert.Equal(new[] { "Main_Menu_Scene" }, loadedLevels);
        Assert.Equal("themeDefault", Saved(1).GetActiveItem("t").ID);
    }

    [Fact]
    public void TheNewProfilesFacebookStepConnectsAndChecksAPastedCodeThroughTheService()
    {
        ProfileSelectScript screen = NameNewProfile(1, "Bo");
        // NoButton skips the details popup and goes straight to the FacebookPopup.
        Press(screen, "NoButton");
        Press(screen, "FacebookPopup/ButtonParent/ConnectButton");
        Assert.False(Find(screen, "PreConnectParent").activeSelf || Find(screen, "DetailLabel").activeSelf);
        Assert.True(Find(screen, "FacebookCode").activeSelf);
        Assert.Equal("CANCEL", Text(screen, "FacebookPopup/ButtonParent/CancelButton/Label"));

        PasteACodeTheServiceRejects(screen, "CodeButton", "Label_Code");
        // Pressing CodeButton again and running a frame must not leave the popup for a level.
        Press(screen, "CodeButton");
        RunFrames(1);
        Assert.Empty(loadedLevels);

        // Cancelling the connect step still finishes profile creation; the saved profile stays
        // unregistered.
        Press(screen, "FacebookPopup/ButtonParent/CancelButton");
        RunFrames(1);
        Assert.Equal(new[] { "Main_Menu_Scene" }, loadedLevels);
        Assert.False(Saved(1).Facebook.IsRegistered);
    }

    /// <summary>
    /// The root also carries a Camera and a Selector cursor, and each box is a direct child so
    /// Press can find it by its bare name.
    /// </summary>
    private static MainMenuScript MainMenuScene()
    {
        MainMenuScript screen = Scene<MainMenuScript>("Main_Menu_Scene");
        screen.gameObject.AddComponent<Camera>();
        Child(screen.gameObject, "Selector", typeof(UISelectionCursor));
        foreach (string box in MainMenuBoxes)
        {
            Box(screen.gameObject, box);
        }
        // The TweenScale starts disabled so that the test can see the menu script turn it on.
        Find(screen, "PlayBox").AddComponent<TweenScale>().enabled = false;
        // The common GUI is an inactive template, and the screen receives it only as
        // commonGUIPrefab.
        GameObject common = Child(null, "CommonGUI");
        common.SetActive(false);
        Child(common, "ToolTip", typeof(ToolTipPopup));
        screen.commonGUIPrefab = Engine.Prefab(common);
        return screen;
    }

    [Fact]
    public void EachMainMenuBoxLeadsToItsSceneAndPlayGoesToCalibrationUntilTheTutorialIsDone()
    {
        Profile profile = Named(0, "Ana");
        MainMenuScript screen = Activate(MainMenuScene());
        Assert.True(Widget<TweenScale>(screen, "PlayBox").enabled);

        foreach (string box in MainMenuBoxes)
        {
            Press(screen, box);
        }
        // Until the tutorial is done, PlayBox loads Calibration_Scene; after this flag is set, the
        // same press loads Workout_Select_Scene, the last entry.
        profile.HasCompletedTutorial = true;
        Press(screen, "PlayBox");
        RunFrames(1);

        Assert.Equal(new[] { "Calibration_Scene", "Profile_Stats_Scene", "Options_Scene", "Game_Info_Scene", "Social_Scene", "Shop_Scene", "Quit_Scene", "Workout_Select_Scene" }, loadedLevels);
    }

    /// <summary>
    /// Builds both tab pages: the stats page with one "Value" label per stat and two boxer parents,
    /// and an inactive achievements page whose rows come from the Row template.
    /// </summary>
    private static ProfileStatsScreen ProfileStatsScene()
    {
        ProfileStatsScreen screen = Scene<ProfileStatsScreen>("Profile_Stats_Scene");
        GameObject root = screen.gameObject;
        screen.camera3D = root.AddComponent<Camera>();
        Tabs(root, "AchievementsTab", "ProfileStatsTab");
        GameObject stats = Child(root, "ProfileStatsParent");
        Label(stats, "ProfileNameLabel");
        Label(Child(stats, "UpperBar"), "CalorieValue");
        foreach (string stat in new[] { "TotalScore", "TrackHighscore", "TotalSessionTime", "CaloriesThisWeek", "CaloriesOverallAverage", "BestStreak", "OverallHitPercentage", "TotalPerfectBeats" })
        {
            Label(Child(stats, stat), "Value");
        }
        // The enabler shares screen.camera3D, which starts disabled; the stats test expects it to
        // be on after ten frames.
        ProfileStatsCharacterEnabler character = stats.AddComponent<ProfileStatsCharacterEnabler>();
        character.camera3D = screen.camera3D;
        foreach (string[] names in new[] { new[] { "ParentDefault", "default_high" }, new[] { "ParentDisco", "retro_high" } })
        {
            GameObject boxer = Child(stats, names[0]);
            boxer.SetActive(false);
            Child(boxer, names[1], typeof(SkinnedMeshRenderer));
            character.characterPrefabs.Add(boxer);
        }
        // The material name is what the test reads back from the default boxer's
        // SkinnedMeshRenderer after activation.
        character.costumeMaterials.Add(new Material((Shader)null) { name = "MAT_Default_01" });

        // The achievements page starts inactive; pressing AchievementsTab shows it and fills Rows
        // from achievementPrefab.
        GameObject achievements = Child(root, "AchievementsScreenParent", typeof(AchievementsScreen));
        achievements.SetActive(false);
        Child(achievements, "Panel", typeof(UIDraggablePanel));
        AchievementsScreen list = achievements.GetComponent<AchievementsScreen>();
        list.achievementParent = Child(achievements, "Rows");
        GameObject row = Child(null, "Row");
        row.SetActive(false);
        Child(row, "Badge");
        Child(row, "Medal");
        list.achievementPrefab = Engine.Prefab(row);
        return screen;
    }

    /// <summary>
    /// Returns label texts in the same order as the expected array in the stats test: name, top-bar
    /// calories, then the eight stat values.
    /// </summary>
    private static string[] StatTexts(Component screen)
    {
        return Array.ConvertAll(new[] { "ProfileNameLabel", "CalorieValue", "TotalScore/Value", "TrackHighscore/Value", "TotalSessionTime/Value", "CaloriesThisWeek/Value", "CaloriesOverallAverage/Value", "BestStreak/Value", "OverallHitPercentage/Value", "TotalPerfectBeats/Value" }, path => Text(screen, path));
    }

    [Fact]
    public void TheStatsScreenTotalsSessionsAndTrackStatsShowsTheBoxerAndSwapsToTheAchievements()
    {
        // An AchievementManager object is created before the screen so that the achievements page
        // has entries to list; the test expects Rows to be non-empty.
        new GameObject("AchievementManager").AddComponent<AchievementManager>();
        Profile profile = Named(0, "Ana");
        // Of the two sessions, only the DateTime.Now one falls in the current week, so
        // "CaloriesThisWeek" shows 100 while the total shows 50 + 100 = 150.
        profile.Sessions.Add(new ProfileSession { StartDateTime = new DateTime(2020, 1, 6), DurationSeconds = 125, CaloriesBurnt = 50f });
        profile.Sessions.Add(new ProfileSession { StartDateTime = DateTime.Now, DurationSeconds = 600, CaloriesBurnt = 100f });
        ProfileTrackModeStats flow = profile.GetTrackByIDString("DUB_FX_FLOW").GetStatsForMode(WorkoutMode.Interval);
        flow.TotalScore = 1000; flow.BestScore = 700; flow.BestBeatStreak = 31; flow.TotalAccuracy = 170; flow.TimesCompleted = 2; flow.TotalPerfectBeats = 12;
        ProfileTrackModeStats rain = profile.GetTrackByIDString("DUB_FX_RAIN").GetStatsForMode(WorkoutMode.Endurance);
        rain.TotalScore = 500; rain.BestScore = 900; rain.BestBeatStreak = 5; rain.TotalAccuracy = 90; rain.TimesCompleted = 1; rain.TotalPerfectBeats = 3;
        // These 20 calories on a track's mode stats don't appear in any expected text: calorie
        // figures come from the sessions alone.
        profile.GetTrackByIDString("DUB_FX_RAIN").GetStatsForMode(WorkoutMode.Interval).TotalCalories = 20f;

        ProfileStatsScreen screen = Activate(ProfileStatsScene());

        // Traced from the set-up: scores 1000 + 500 = 1500, best of 700 and 900 = 900, 125 + 600 =
        // 725 s = "12m 5s", 150 / 2 sessions = 75, streak max 31, accuracy (170 + 90) / 3 runs ≈
        // 86.7 shown as 87, perfect beats 12 + 3 = 15.
        Assert.Equal(new[] { "Ana", "150 Calories", "1500 Points", "900 Points", "12m 5s", "100 Calories", "75 Calories", "31 Beats", "87 Percent", "15 Beats" }, StatTexts(screen));
        Assert.True(Find(screen, "ParentDefault").activeSelf);
        Assert.Equal("MAT_Default_01", Find(screen, "default_high").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
        Assert.False(screen.camera3D.enabled);
        // The 3D camera stays off on the first frame and is switched on only after several frames
        // have run.
        RunFrames(10);
        Assert.True(screen.camera3D.enabled);

        // The active tab's Sprite_BG takes the "UI_MenuTabs_Active" sprite, and the two pages swap
        // which one is active.
        Press(screen, "AchievementsTab");
        Assert.True(Find(screen, "AchievementsScreenParent").activeSelf);
        Assert.False(Find(screen, "ProfileStatsParent").activeSelf);
        Assert.Equal("UI_MenuTabs_Active", Widget<UISprite>(screen, "AchievementsTab/Sprite_BG").spriteName);
        Assert.True(Find(screen, "Rows").transform.GetChildCount() > 0);
        // Equipping the disco theme while the achievements page shows means returning to the stats
        // tab must swap the boxer to ParentDisco.
        profile.AddNewItemUnlocked("themeDisco");
        profile.SetThemeAsEquipped("themeDisco");
        Press(screen, "ProfileStatsTab");
        Assert.True(Find(screen, "ProfileStatsParent").activeSelf);
        Assert.False(Find(screen, "AchievementsScreenParent").activeSelf);
        Assert.True(Find(screen, "ParentDisco").activeSelf);
        Assert.False(Find(screen, "ParentDefault").activeSelf);
    }

    [Fact]
    public void CaloriesThisWeekCountFromMondayMidnightUpToTheNextMonday()
    {
        Profile profile = Named(0, "Ana");
        // Maps DayOfWeek to days since Monday: Sunday (0) gives (0 + 6) % 7 = 6 days back, Monday
        // (1) gives 0, and Saturday (6) gives 5.
        DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
        float calories = 1f;
        // Sessions with calories 1, 2, 4, 8 sit one tick before Monday, at Monday, one tick before
        // next Monday and at next Monday, so each boundary shows as a distinct bit of the sum.
        foreach (DateTime start in new[] { monday.AddTicks(-1), monday, monday.AddDays(7).AddTicks(-1), monday.AddDays(7) })
        {
            profile.Sessions.Add(new ProfileSession { StartDateTime = start, CaloriesBurnt = calories });
            calories *= 2f;
        }

        ProfileStatsScreen screen = Activate(ProfileStatsScene());

        // Only the middle two fall in the week, 2 + 4 = 6; the overall figure adds all four, 1 + 2
        // + 4 + 8 = 15, including the session dated next Monday.
        Assert.Equal("6 Calories", Text(screen, "CaloriesThisWeek/Value"));
        Assert.Equal("15 Calories", Text(screen, "CalorieValue"));
    }
}
