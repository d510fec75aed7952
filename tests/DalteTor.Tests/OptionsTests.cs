/*
 * Builds an options screen hierarchy by hand, saves a profile with known settings, then drives the
 * screen through simulated input and frames. The tests check that the widgets show the profile's
 * values, and that a held spinner button steps, repeats and changes music volume live. They also
 * check that Cancel leaves the save file byte for byte unchanged, that Save writes the edited
 * values, and that a rejected pasted code leaves the profile unregistered. OptionsScene and
 * SavedOptionsProfile are the shared setup; a test that needs stored values calls
 * SavedOptionsProfile before activating the scene.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests : MenuTest
{
    /// <summary>
    /// These names serve both as child object names under GeneralParent and as the order of the
    /// expected display texts in the first test.
    /// </summary>
    private static readonly string[] Spinners = { "MusicVolume", "SoundEffectVolume", "BrightnessLevel", "ResistanceLevel" };

    /// <summary>
    /// The options scene: spinners in the general panel, body pickers, the Facebook panel, the
    /// tabs and the buttons.
    /// </summary>
    private static OptionsScreen OptionsScene()
    {
        OptionsScreen screen = Scene<OptionsScreen>("Options_Scene");
        GameObject root = screen.gameObject;
        root.AddComponent<ProfileMetricsView>().useDefaultValues = false;
        Child(root, "Focus", typeof(UIFocusGroup));
        GameObject general = Child(Child(root, "GeneralPanel"), "GeneralParent");
        foreach (string name in Spinners)
        {
            // Each spinner gets an AudioSource next to its numeric control, plus a Value label and
            // down and up visuals that the tests later reach by path, such as "MusicVolume/Value"
            // and "UpVisual".
            GameObject spinner = Child(general, name, typeof(UINumericUpDown), typeof(AudioSource));
            Label(spinner, "Value");
            Child(spinner, "DownVisual", typeof(UIContainer));
            Child(spinner, "UpVisual", typeof(UIContainer));
        }
        Pickers(Child(root, "PersonalDataPanel"), "Age", "Height", "Weight", "Gender");
        GameObject facebook = Child(root, "FacebookPanel", typeof(OptionsFacebook));
        Label(Child(facebook, "Header"), "Label");
        // Both account sub-panels start inactive; the third test expects the screen itself to show
        // NotConnectedParent for a profile that is not registered.
        GameObject notConnected = Child(facebook, "NotConnectedParent");
        notConnected.SetActive(false);
        Box(notConnected, "ConnectButton");
        Box(notConnected, "PasteButton");
        Label(notConnected, "Label_CodeMessage");
        GameObject connected = Child(facebook, "ConnectedParent");
        connected.SetActive(false);
        Pickers(connected, "Score", "Calories", "Shop", "Weekly");
        Tabs(root, "GeneralOptionsTab", "PersonalOptionsTab", "FacebookOptionsTab");
        Box(root, "WebButton");
        Box(root, "SaveButton");
        Box(root, "CancelButton");
        return screen;
    }

    private static Profile SavedOptionsProfile()
    {
        // Slot 0's profile gets values chosen to show conversions: resistance 2 is displayed as
        // "Med", height 173 as "1.75m", and Male false as "Female".
        Profile profile = Named(0, "Ana");
        profile.Options.MusicVolume = 35;
        profile.Options.SoundEffectsVolume = 60;
        profile.Options.BrightnessLevel = 7;
        profile.Options.ResistanceLevel = 2;
        profile.Age = 41;
        profile.Height = 173;
        profile.Weight = 80;
        profile.Male = false;
        // Only PostHighscores is set here; the first test still reads "Yes" for Weekly, which is
        // whatever the profile holds unset.
        profile.Facebook.PostHighscores = false;
        // The file this writes is the one the Cancel check compares byte for byte.
        Singleton<ProfileManager>.Instance.SaveActiveProfile();
        return profile;
    }

    [Fact]
    public void TheSpinnersAndPickersStartAtTheProfilesValues()
    {
        SavedOptionsProfile();

        OptionsScreen screen = Activate(OptionsScene());
        // One frame lets the screen fill its widgets from the profile before they are read.
        RunFrames(1);

        // The expected texts follow the Spinners order.
        Assert.Equal(new[] { "35", "60", "7", "Med" }, System.Array.ConvertAll(Spinners, name => Text(screen, name + "/Value")));
        Assert.Equal(35f, Widget<UINumericUpDown>(screen, "MusicVolume").CurrentValue);
        Assert.Equal(new[] { "41", "1.75m", "80 kg", "Female", "No", "Yes" }, System.Array.ConvertAll(new[] { "Age", "Height", "Weight", "Gender", "Score", "Weekly" }, name => Widget<UIPopupScrollList>(screen, "ComboBox_" + name + "/Popup List").selection));
    }

    [Fact]
    public void ASpinnerStepsAndRepeatsWhileHeldMusicFollowsLiveSaveWritesTheProfileAndCancelDoesNot()
    {
        Profile profile = SavedOptionsProfile();
        // Snapshot of slot 0's file, taken before any interaction, for comparison after Cancel.
        string file = Path.Combine(SaveFolder(), "UserData0.data");
        byte[] before = File.ReadAllBytes(file);
        MusicManager music = GameObjectSingleton<MusicManager>.Instance;
        OptionsScreen screen = Activate(OptionsScene());
        UINumericUpDown volume = Widget<UINumericUpDown>(screen, "MusicVolume");
        UIContainer up = Widget<UIContainer>(volume, "UpVisual");

        // Hovering the up visual and holding the left mouse button counts as a press. The first
        // frame steps 35 to 36, and the music manager follows at 0.36, the value divided by 100.
        up.OnCursorEntered(up);
        Input.Press(KeyCode.Mouse0);
        RunFrames(1);
        Assert.Equal(36f, volume.CurrentValue);
        Assert.Equal(0.36f, music.MusicVolume);
        // Holding 30 more frames gives one repeat step to 37. After a further 18 frames and the
        // release, the label reads 38.
        RunFrames(30);
        Assert.Equal(37f, volume.CurrentValue);
        RunFrames(18);
        Input.Release(KeyCode.Mouse0);
        RunFrames(1);
        Assert.Equal("38", Text(volume, "Value"));
        Assert.Equal(0.38f, music.MusicVolume);

        // Cancel must leave the file untouched and the in-memory profile at 35, even though music
        // already followed the live value.
        Press(screen, "CancelButton");
        Assert.Equal(before, File.ReadAllBytes(file));
        Assert.Equal(35, profile.Options.MusicVolume);

        // Each tab shows its own panel and hides the others; the pressed tab's background switches
        // to the active sprite.
        Press(screen, "PersonalOptionsTab");
        Assert.True(Find(screen, "PersonalDataPanel").activeSelf);
        Assert.False(Find(screen, "GeneralParent").activeSelf);
        Pick(screen, "Age", "42");
        Press(screen, "FacebookOptionsTab");
        Assert.Equal("UI_MenuTabs_Active", Widget<UISprite>(screen, "FacebookOptionsTab/Sprite_BG").spriteName);
        Assert.False(Find(screen, "PersonalDataPanel").activeSelf);
        Pick(screen, "Score", "Yes");
        Pick(screen, "Weekly", "No");
        Press(screen, "SaveButton");
        RunFrames(1);

        Assert.Equal(new[] { "Main_Menu_Scene", "Main_Menu_Scene" }, loadedLevels);
        // The spinner's 38, still on the screen after Cancel, is what Save writes. Height 173
        // comes back as 175, the value behind the 1.75 m picker entry.
        Profile saved = Saved(0);
        Assert.Equal(new[] { 38, 60, 7, 2 }, new[] { saved.Options.MusicVolume, saved.Options.SoundEffectsVolume, saved.Options.BrightnessLevel, saved.Options.ResistanceLevel });
        Assert.Equal(new[] { 42, 175, 80 }, new[] { saved.Age, saved.Height, saved.Weight });
        Assert.False(saved.Male);
        Assert.True(saved.Facebook.PostHighscores);
        Assert.False(saved.Facebook.PostWeekly);
    }

    [Fact]
    public void TheFacebookPanelChecksAPastedCodeAndAFailedCheckLeavesTheProfileUnregistered()
    {
        // A freshly named profile is not registered, so the not-connected panel is the one shown.
        Profile profile = Named(0, "Ana");
        OptionsScreen screen = Activate(OptionsScene());
        Assert.True(Find(screen, "NotConnectedParent").activeSelf);
        Press(screen, "ConnectButton");
        PasteACodeTheServiceRejects(screen, "PasteButton", "Label_CodeMessage");

        // After the failed check the connected panel stays hidden, the profile stays unregistered
        // and the header label stays empty.
        Assert.False(Find(screen, "ConnectedParent").activeSelf);
        Assert.False(profile.Facebook.IsRegistered);
        Assert.Equal(string.Empty, Text(screen, "Header/Label"));
    }
}
