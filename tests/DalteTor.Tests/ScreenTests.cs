/*
 * Builds menu screens, cameras, cursors and skeletons in code and drives them frame by frame
 * through the test engine. ScreenTest clears the GameManager singleton and the static normalised
 * screen position so each test starts without leftover state. Its builders keep a screen's root
 * inactive until every child it looks up is in place. The ScreenTests cases feed skeletons through
 * the Generator, set key and mouse input, register scene builders by level name, and then check
 * labels, the levels loaded and the engine's quit flag after set numbers of frames.
 */
using System;
using System.Diagnostics;
using System.IO;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Api;
using DalteTor.Net.ExtremeMotion.Data;
using DalteTor.Net.ExtremeMotion.Interop.Types;
using UnityEngine;
using Xunit;

/// <summary>
/// What the screen tests build: menu screens under a UIScene root, the UI camera with the cursor,
/// boxes, the common header, and tracked skeletons.
/// </summary>
public abstract class ScreenTest : EngineTest
{
    protected ScreenTest()
    {
        SetStatic(typeof(Singleton<GameManager>), "instance", null);
        // CameraToScreenManager keeps this position in a static field, which would otherwise carry
        // over from the previous test.
        SetStatic(typeof(CameraToScreenManager), "normalisedScreenPos", Vector2.zero);
    }

    /// <summary>
    /// A screen under the PanelParent of an inactive UIScene root: activate the root once built.
    /// </summary>
    protected static T MenuScreen<T>(string scene, out GameObject root) where T : MenuScreenBase
    {
        // The root stays inactive so Unity runs the screen's Awake and OnEnable only when the
        // caller activates it, after the children are added.
        root = UIScene(scene);
        root.SetActive(false);
        return Child(root.transform.Find("PanelParent").gameObject, "Screen", typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// The three widgets are the ones the shared header is looked up by. The template is inactive
    /// and passed through Engine.Prefab, and a screen's commonGUIPrefab takes the result.
    /// </summary>
    protected static GameObject CommonGUIPrefab()
    {
        GameObject gui = new GameObject("CommonGUI");
        gui.SetActive(false);
        Child(gui, "Label_PageTitle", typeof(UILabel));
        Child(gui, "Label_ProfileName", typeof(UILabel));
        Child(gui, "BackButton", typeof(UISelectableBox));
        return Engine.Prefab(gui);
    }

    /// <summary>
    /// The UI camera one unit behind the widgets (so its rays start in front of them), seeing layer
    /// 0, holding the cursor: a small trigger box with a rigidbody, a sprite and an audio source.
    /// </summary>
    protected static UISelectionCursor CameraAndCursor(GameObject parent)
    {
        GameObject camera = Child(parent, "Camera", typeof(Camera));
        camera.transform.localPosition = new Vector3(0f, 0f, -1f);
        // Mask 1 is the bit for layer 0, which is the layer new GameObjects, and so every widget
        // built here, start on.
        camera.GetComponent<Camera>().cullingMask = 1;
        GameObject cursor = Child(camera, "Selector", typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(UISelectionCursor));
        // A local z of 1 under the camera at -1 puts the cursor on the z = 0 plane where the boxes
        // sit.
        cursor.transform.localPosition = new Vector3(0f, 0f, 1f);
        cursor.GetComponent<BoxCollider>().isTrigger = true;
        // The cursor is small in x and y but a full unit deep, so the trigger overlaps whatever
        // box lies under it on that plane.
        cursor.GetComponent<BoxCollider>().size = new Vector3(0.02f, 0.02f, 1f);
        Child(cursor, "Sprite", typeof(UISprite));
        return cursor.GetComponent<UISelectionCursor>();
    }

    /// <summary>
    /// This sets world position, not local, so x and y land on the plane the UI camera looks at
    /// whatever the parent's transform. Size scales x and y equally.
    /// </summary>
    protected static T Box<T>(GameObject parent, string name, float x, float y, float size) where T : UIContainer
    {
        GameObject box = Child(parent, name, typeof(T), typeof(UIVisualController));
        box.transform.position = new Vector3(x, y, 0f);
        box.transform.localScale = new Vector3(size, size, 1f);
        return box.GetComponent<T>();
    }

    /// <summary>
    /// FindObjectOfType returns one Camera, so this points at the right spot only while
    /// CameraAndCursor's camera is the only one.
    /// </summary>
    protected static void PointMouseAt(Component target)
    {
        Camera camera = (Camera)UnityEngine.Object.FindObjectOfType(typeof(Camera));
        Input.mousePosition = camera.WorldToScreenPoint(target.transform.position);
    }

    /// <summary>
    /// Calibration tests vary this skeleton. Proximity 2 with these shoulder values passes, 0.8 is
    /// too close, 4 is too far, and a right shoulder of 0.97 gives the edge message.
    /// </summary>
    protected static Skeleton Skeleton(TrackingState state, float proximity)
    {
        Skeleton skeleton = new Skeleton { TrackingState = state };
        skeleton.Proximity.SkeletonProximity = proximity;
        skeleton.Joints.Head.jointTrackingState = JointTrackingState.Tracked;
        skeleton.Joints.Head.skeletonPoint.W = 0.5f;
        skeleton.Joints.ShoulderLeft.skeletonPoint.W = 0.4f;
        skeleton.Joints.ShoulderRight.skeletonPoint.W = 0.6f;
        return skeleton;
    }
}

public class ScreenTests : ScreenTest
{
    /// <summary>
    /// Gives the test process a name no other process has, for the splash's "already running"
    /// check, and gives the old name back.
    /// </summary>
    private sealed class OwnProcessName : IDisposable
    {
        /// <summary>
        /// This is read in the field initializer, before the constructor renames the process, so
        /// Dispose can write the original name back.
        /// </summary>
        private readonly string old = File.ReadAllText("/proc/self/comm").Trim();
        /// <summary>
        /// "dtx" plus 8 hex digits is 11 characters, within the 15 that Linux keeps in comm.
        /// </summary>
        public readonly string Name = "dtx" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public OwnProcessName()
        {
            // Writing comm changes the name other processes see for this one under /proc.
            File.WriteAllText("/proc/self/comm", Name);
        }

        public void Dispose()
        {
            File.WriteAllText("/proc/self/comm", old);
        }
    }

    /// <summary>
    /// This resolves slash paths; ASlashPathFindsOnlyWhatIsUnderItsFirstName pins down how they are
    /// matched.
    /// </summary>
    private static T Widget<T>(GameObject parent, string name) where T : MonoBehaviour
    {
        return GUIHelper.FindWidgetByName<T>(parent.transform, name);
    }

    [Fact]
    public void TheSplashChainPlaysTheIntroMovieAndEndsOnProfileSelectWithTheMusicRestarted()
    {
        MovieTexture movie = new MovieTexture { width = 1280, height = 720 };
        IndieHeroVideoLogic video = null;
        // Loading this level runs the closure. It keeps the video logic in video for the asserts
        // after the load.
        scenes["Video_IndieHero_Scene"] = () =>
        {
            GameObject go = new GameObject("Video");
            go.SetActive(false);
            video = go.AddComponent<IndieHeroVideoLogic>();
            go.AddComponent<UITexture>();
            go.AddComponent<AudioSource>();
            video.movieTexture = movie;
            go.SetActive(true);
            return go;
        };
        scenes["Video_Beatboxer_Scene"] = () => new GameObject("Video", typeof(BeatboxerVideoLogic));
        MusicManager music = GameObjectSingleton<MusicManager>.Instance;
        // The clip is 60 seconds long, so a play time under 1 second at the end shows the track
        // restarted rather than carried on from this StartPlayingTrack.
        music.menuMusic = new AudioClip { length = 60f };
        music.StartPlayingTrack();
        AudioSource musicSource = music.GetComponent<AudioSource>();

        // Only the splash phase runs under the unique name; the old name is back before the intro
        // video runs.
        using (new OwnProcessName())
        {
            new GameObject("Splash", typeof(SplashScreenTimeout)).GetComponent<SplashScreenTimeout>().nextScreen = "Video_IndieHero_Scene";
            // No level has loaded after 140 frames and one has after 160, so the splash's timeout
            // falls in between.
            RunFrames(140);
            Assert.Empty(loadedLevels);
            RunFrames(20);
        }
        Assert.Equal(new[] { "Video_IndieHero_Scene" }, loadedLevels);
        RunFrames(1);
        Assert.True(movie.isPlaying);
        Assert.Same(movie, video.GetComponent<UITexture>().mainTexture);
        Assert.Equal(768f, video.transform.localScale.y, 3);

        // For 600 more frames only the intro video has loaded. Within 70 more, the chain has gone
        // through the Beatboxer video and the menu background to profile select.
        RunFrames(600);
        Assert.Single(loadedLevels);
        RunFrames(70);

        Assert.False(movie.isPlaying);
        Assert.Equal(new[] { "Video_IndieHero_Scene", "Video_Beatboxer_Scene", "MenuBackground_MSG_Scene", "Profile_Select_Scene" }, loadedLevels);
        Assert.True(musicSource.isPlaying);
        Assert.True(musicSource.time < 1f);
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void TheSplashQuitsWhenAnotherCopyOfTheGameIsRunning()
    {
        using (OwnProcessName name = new OwnProcessName())
        {
            // This is a copy of sleep named like this process, so a process with the same name is
            // running while the splash checks.
            string copy = Path.Combine(dataPath, name.Name);
            Directory.CreateDirectory(dataPath);
            File.Copy("/bin/sleep", copy);
            using (Process other = Process.Start(copy, "30"))
            {
                try
                {
                    new GameObject("Splash", typeof(SplashScreenTimeout)).GetComponent<SplashScreenTimeout>().nextScreen = "Video_IndieHero_Scene";
                    RunFrames(200);
                }
                finally
                {
                    // The kill is in finally so the sleep is stopped even when RunFrames throws.
                    other.Kill();
                }
            }
        }

        // On finding the copy, the splash asks to quit and loads no level at all.
        Assert.True(Engine.QuitRequested);
        Assert.Empty(loadedLevels);
    }

    [Fact]
    public void TheLoadingScreenShowsATextureThenGoesToTheMatchOrBackToTheMainMenu()
    {
        Texture art = new Texture();
        // This is a builder rather than a single instance because the test makes the screen twice,
        // once for each destination.
        Func<LoadingScreenController> loadingScene = () =>
        {
            GameObject go = new GameObject("Loading");
            go.SetActive(false);
            LoadingScreenController controller = go.AddComponent<LoadingScreenController>();
            controller.loadingScreenTextures = new[] { art };
            controller.textureToChange = go.AddComponent<UITexture>();
            go.SetActive(true);
            return controller;
        };
        LoadingScreenController loading = loadingScene();

        // The screen moves on between 495 and 505 frames; with no last scene set, it goes to
        // Gameplay_Scene.
        RunFrames(495);
        Assert.Same(art, loading.textureToChange.mainTexture);
        Assert.Empty(loadedLevels);
        RunFrames(10);
        Assert.Equal(new[] { "Gameplay_Scene" }, loadedLevels);

        // Coming from the after-match report, the same screen instead goes through the menu
        // background to the main menu.
        GameObjectSingleton<MenuManager>.Instance.LastSceneLoadedName = "Aftermatch_Report_Scene";
        loadingScene();
        RunFrames(505);
        Assert.Equal(new[] { "Gameplay_Scene", "MenuBackground_MSG_Scene", "Main_Menu_Scene" }, loadedLevels);
    }

    [Fact]
    public void TheQuitScreenExplainsABusyCameraAndQuitsOnAKey()
    {
        // The simulated failure has to be set before the screen is built; the assert confirms the
        // tracking manager already reports Busy.
        Generator.SimulateFailure = GeneratorResult.Busy;
        Assert.Equal(CameraTrackingState.Busy, GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState);
        GameObject root;
        QuitScript quit = MenuScreen<QuitScript>("Quit_Scene", out root);
        Child(quit.gameObject, "Error Header", typeof(UILabel));
        Child(quit.gameObject, "ErrorExplain_1", typeof(UILabel));
        UILabel anyKey = Child(quit.gameObject, "AnyKey", typeof(UILabel)).GetComponent<UILabel>();
        root.SetActive(true);

        // Two frames let the screen fill its error labels from the camera state before the key is
        // pressed.
        RunFrames(2);
        Assert.Equal("Error 001: Webcam Busy", Widget<UILabel>(quit.gameObject, "Error Header").text);
        Assert.False(Engine.QuitRequested);

        PressKey(KeyCode.Space);

        // One key press both changes the prompt and requests the quit, with no frame run in
        // between.
        Assert.Equal("Exiting Game...", anyKey.text);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void GameInfoTabsSwitchPagesAndHoldingAnArrowScrollsThePanelUpToItsLimit()
    {
        GameObject root;
        GameInfoScreen info = MenuScreen<GameInfoScreen>("Game_Info_Scene", out root);
        CameraAndCursor(root);
        // There are two tabs 0.3 apart at height 0.8. Their Sprite_BG sprite name is what shows
        // which tab is active.
        UISelectableBox[] tabs = new UISelectableBox[2];
        string[] tabNames = { "FAQTab", "CreditsTab" };
        for (int i = 0; i < 2; i++)
        {
            tabs[i] = Child(info.gameObject, tabNames[i], typeof(UISelectableBox), typeof(UITab)).GetComponent<UISelectableBox>();
            tabs[i].transform.localPosition = new Vector3(0.3f * i, 0.8f, 0f);
            tabs[i].transform.localScale = new Vector3(0.2f, 0.2f, 1f);
            Child(tabs[i].gameObject, "Sprite_BG", typeof(UISprite));
        }
        GameObject faq = Child(info.gameObject, "FAQScreenParent");
        Child(faq, "ScrollPanel", typeof(UIDraggablePanel));
        GameObject credits = Child(info.gameObject, "CreditsScreenParent");
        // The credits panel is a direct child of the screen, not of CreditsScreenParent.
        UIDraggablePanel creditsPanel = Child(info.gameObject, "CreditsScrollPanel", typeof(UIDraggablePanel)).GetComponent<UIDraggablePanel>();
        info.creditsUpButton = Box<UIContainer>(root, "CreditsUp", -0.5f, 0.5f, 0.2f);
        info.creditsDownButton = Box<UIContainer>(root, "CreditsDown", -0.5f, -0.5f, 0.2f);
        // At 300 per second, 30 frames held move the panel 150, so each engine frame is 1/60
        // second.
        info.scrollSpeed = 300f;
        root.SetActive(true);
        RunFrames(1);
        Assert.Equal("UI_MenuTabs_Active", Widget<UISprite>(tabs[0].gameObject, "Sprite_BG").spriteName);

        tabs[1].Pressed();
        Assert.False(faq.activeSelf);
        Assert.True(credits.activeSelf);
        Assert.Equal("UI_MenuTabs_Active", Widget<UISprite>(tabs[1].gameObject, "Sprite_BG").spriteName);
        Assert.Equal("UI_MenuTabs_InActive", Widget<UISprite>(tabs[0].gameObject, "Sprite_BG").spriteName);

        // Hovering alone doesn't scroll; the panel stays at 0 until the mouse button is held.
        PointMouseAt(info.creditsDownButton);
        RunFrames(10);
        Assert.Equal(0f, creditsPanel.transform.localPosition.y);
        Input.Press(KeyCode.Mouse0);
        RunFrames(30);
        Assert.Equal(150f, creditsPanel.transform.localPosition.y, 0);
        // Without a limit, 90 more frames would reach 150 + 90 × 5 = 600; the panel stops just
        // under 384 instead.
        RunFrames(90);
        float top = creditsPanel.transform.localPosition.y;
        Assert.True(top < 384f && top > 379f);
        PointMouseAt(info.creditsUpButton);
        RunFrames(61);
        // After the release the panel holds still: 30 further frames leave it at top - 300.
        Input.Release(KeyCode.Mouse0);
        RunFrames(30);
        Assert.Equal(top - 300f, creditsPanel.transform.localPosition.y, 0);

        // The social screen: its header and no back button (Escape is in StartAndNavigationTests).
        Singleton<ProfileManager>.Instance.ActiveProfile.Name = "Ana";
        // This screen is built in the same test while the game-info root stays active.
        SocialScene social = MenuScreen<SocialScene>("Social_Scene", out root);
        social.commonGUIPrefab = CommonGUIPrefab();
        root.SetActive(true);
        RunFrames(1);

        Assert.Equal("Social", Widget<UILabel>(social.gameObject, "CommonGUI/Label_PageTitle").text);
        Assert.Equal("Ana", Widget<UILabel>(social.gameObject, "CommonGUI/Label_ProfileName").text);
        Assert.False(GUIHelper.FindGameObjectByName(social.transform, "CommonGUI/BackButton").activeSelf);
    }

    [Fact]
    public void ASlashPathFindsOnlyWhatIsUnderItsFirstName()
    {
        GameObject root = new GameObject("Root");
        Child(root, "Panel");
        Child(Child(root, "Other"), "Label", typeof(UILabel));
        GameObject wanted = Child(Child(root, "Panel"), "Label", typeof(UILabel));

        // Other/Label exists too, but only the label under Panel matches. Other/Panel finds
        // nothing because Panel is not under Other.
        Assert.Same(wanted, GUIHelper.FindGameObjectByName(root.transform, "Panel/Label"));
        Assert.Same(wanted.GetComponent<UILabel>(), GUIHelper.FindWidgetByName<UILabel>(root.transform, "Panel/Label"));
        Assert.Null(GUIHelper.FindGameObjectByName(root.transform, "Other/Panel"));
    }

    [Fact]
    public void TheOlderListProvidersGiveTheTrackWithItsTotalsAndThenItsThreeIntensities()
    {
        Profile profile = Singleton<ProfileManager>.Instance.ActiveProfile;
        // One track gets stats in two modes. Totals add across modes (1000 + 900 = 1900), the best
        // is the higher 900, and the only time, 59.9 s, shows as 59.
        ProfileTrack made = profile.GetTrackByIDString("DUB_FX_MADE");
        made.GetStatsForMode(BeatPlacer.Data.WorkoutMode.Endurance).BestScore = 700;
        made.GetStatsForMode(BeatPlacer.Data.WorkoutMode.Endurance).TotalScore = 1000;
        made.GetStatsForMode(BeatPlacer.Data.WorkoutMode.Interval).BestScore = 900;
        made.GetStatsForMode(BeatPlacer.Data.WorkoutMode.Interval).TotalScore = 900;
        made.GetStatsForMode(BeatPlacer.Data.WorkoutMode.Interval).TotalTimeSeconds = 59.9;

        VerticalMenuItem item = new TrackScreenDataProvider().GetItems()[0];
        Assert.Equal("Dub FX - Made", item.Name);
        Assert.Equal(1900, item.TotalScore);
        Assert.Equal(900, item.PersonalBest);
        Assert.Equal(59, item.TotalTime);
        // Before any track is chosen, the intensity provider throws.
        Assert.Throws<Exception>(() => new IntensityScreenDataProvider().GetItems());

        // Pressing the item makes it GameManager's current track, and after that the intensity
        // list has its three entries.
        item.OnPressed();
        Assert.Same(made, Singleton<GameManager>.Instance.CurrentTrackData);
        Assert.Equal(new[] { "Easy", "Medium", "Hard" }, new IntensityScreenDataProvider().GetItems().ConvertAll(i => i.Name));
    }

    /// <summary>
    /// This adds the children the calibration screen looks up by name and hands back the person
    /// image for checks. The tests below reuse it, including as a scene builder.
    /// </summary>
    internal static CalibrationScreen Calibration(out GameObject root, out GameObject personImage)
    {
        CalibrationScreen calibration = MenuScreen<CalibrationScreen>("Calibration_Scene", out root);
        Child(calibration.gameObject, "CalibrationMessageLabel", typeof(UILabel));
        personImage = Child(calibration.gameObject, "CalibrationPersonImage");
        Child(calibration.gameObject, "PausePromptParent");
        calibration.cameraOutputObject = Child(calibration.gameObject, "CameraOutput");
        calibration.warningsUpdate = Child(calibration.gameObject, "Warnings", typeof(WarningsUpdate)).GetComponent<WarningsUpdate>();
        return calibration;
    }

    [Fact]
    public void CalibrationGuidesThePlayerIntoViewThenStartsTheMatch()
    {
        Assert.Equal(CameraTrackingState.Initialized, GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState);
        GameObject root;
        GameObject personImage;
        CalibrationScreen calibration = Calibration(out root, out personImage);
        root.SetActive(true);
        UILabel label = Widget<UILabel>(calibration.gameObject, "CalibrationMessageLabel");

        // Camera output appears between frames 148 and 152, and the message changes with it.
        RunFrames(148);
        Assert.Equal("Searching for camera. Please step out of the camera's view.", label.text);
        Assert.False(calibration.cameraOutputObject.activeSelf);
        RunFrames(4);
        Assert.True(calibration.cameraOutputObject.activeSelf);
        Assert.Equal("Please step out of the camera's view", label.text);

        // A seeking skeleton at proximity 2 brings up the pose prompt and the person image.
        Generator.Instance.Feed(Skeleton(TrackingState.Seeking, 2f));
        RunFrames(1);
        Assert.Equal("Stand in front of the camera and copy the displayed pose.", label.text);
        Assert.True(personImage.activeSelf);

        // Once a skeleton is tracked, the person image hides; proximity 0.8 gives the too-close
        // message.
        Generator.Instance.Feed(Skeleton(TrackingState.Tracked, 0.8f));
        RunFrames(1);
        Assert.Equal("You are too close to the camera. Please step back.", label.text);
        Assert.False(personImage.activeSelf);
        // Proximity 2 passes, so only the right shoulder at 0.97 causes the edge message.
        Skeleton atTheEdge = Skeleton(TrackingState.Tracked, 2f);
        atTheEdge.Joints.ShoulderRight.skeletonPoint.W = 0.97f;
        Generator.Instance.Feed(atTheEdge);
        RunFrames(1);
        Assert.Equal("You are too near to the edge of the screen. Move to the center.", label.text);
        Generator.Instance.Feed(Skeleton(TrackingState.Tracked, 4f));
        RunFrames(1);
        Assert.Equal("You are too far from the camera. Please step forwards.", label.text);

        Generator.Instance.Feed(Skeleton(TrackingState.Tracked, 2f));
        // After 41 frames with a good skeleton the label reads "Tracked" and camera output hides.
        // The match loads between frames 129 and 133 (41 + 88 and + 4 more).
        RunFrames(41);
        Assert.Equal("Tracked", label.text);
        Assert.False(calibration.cameraOutputObject.activeSelf);
        RunFrames(88);
        Assert.Empty(loadedLevels);
        RunFrames(4);
        Assert.Equal(new[] { "Gameplay_Scene" }, loadedLevels);
    }

    [Fact]
    public void CalibrationShownAgainAfterItPassedStartsTheMatchWhenPassedAgain()
    {
        GameObject root;
        GameObject personImage;
        Calibration(out root, out personImage);
        root.SetActive(true);
        // The screen passes, then its root is deactivated; 90 frames later nothing has loaded.
        RunFrames(155);
        Generator.Instance.Feed(Skeleton(TrackingState.Tracked, 2f));
        RunFrames(45);
        root.SetActive(false);
        RunFrames(90);
        Assert.Empty(loadedLevels);

        root.SetActive(true);
        // Reactivated, the screen needs the player tracked again and then loads the match once.
        RunFrames(155);
        Generator.Instance.Feed(Skeleton(TrackingState.Tracked, 2f));
        RunFrames(135);
        Assert.Equal(new[] { "Gameplay_Scene" }, loadedLevels);
    }

    /// <summary>
    /// Over a paused match the calibration scene closes itself; from the main menu or workout
    /// it goes to the tutorial (the match is tested above).
    /// </summary>
    [Theory]
    [InlineData("Gameplay_Scene", "")]
    [InlineData("Main_Menu_Scene", "Tutorial_Scene")]
    public void CalibrationReturnsToAPausedMatchOrGoesToTheTutorialFromTheMenus(string from, string destination)
    {
        GameObject root = null;
        // The root is assigned only when MenuManager loads the scene and this builder runs.
        scenes["Calibration_Scene"] = () =>
        {
            GameObject personImage;
            Calibration(out root, out personImage);
            root.SetActive(true);
            return root;
        };
        // Only the paused-match case has Gameplay_Scene loaded beneath the calibration.
        if (from == "Gameplay_Scene")
        {
            Application.LoadLevel(from);
            RunFrames(1);
        }
        Assert.Equal(CameraTrackingState.Initialized, GameObjectSingleton<TrackingManager>.Instance.CameraTrackingState);
        MenuManager menus = GameObjectSingleton<MenuManager>.Instance;
        menus.LastSceneLoadedName = from;
        menus.ChangeScene("Calibration_Scene");
        RunFrames(155);
        // This clears the list so only levels loaded after the player is tracked are compared; the
        // paused case expects none, joined as "".
        loadedLevels.Clear();

        Generator.Instance.Feed(Skeleton(TrackingState.Tracked, 2f));
        RunFrames(135);

        Assert.Equal(destination, string.Join(",", loadedLevels));
        // Unity's == treats a destroyed object as null, so this checks the calibration root was
        // destroyed in both cases.
        Assert.True(root == null);
    }
}
