/*
 * Plays whole matches through the game's own scene loading. The constructor maps level names to
 * builders that EngineTest's scene loader calls. Loading Gameplay_Scene therefore builds the scene
 * in GameplayScene, and the venue, pause, calibration and report scenes follow as the game
 * requests them. ShortTrack writes a short track of right jabs into a resources folder, and
 * StartMatch points the game at it. Play then steps frames in guard and jabs when a ring falls to
 * a chosen height, while outcomes collects each beat's hit height, or NaN for a miss. Expected
 * scores, combos and calories are recomputed from those outcomes and compared with the labels
 * shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BeatPlacer.Data;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using Gameplay;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Whole matches: the gameplay scene and the venue as the editor holds them, a player before the
/// camera stand-in who throws right jabs at the rings, and the pause, calibration and report scenes.
/// </summary>
public class MatchTests : RingTest
{
    /// <summary>
    /// Each name becomes an inactive prefab with a Text child, handed to the pool in this order.
    /// </summary>
    internal static readonly string[] Pooled =
    {
        "Icon_Hook_Left", "Icon_Hook_Right", "Icon_Uppercut_Left", "Icon_Uppercut_Right", "Icon_Jab_Left", "Icon_Jab_Right",
        "GG_Icon_Hook_Left", "GG_Icon_Hook_Right", "GG_Icon_Uppercut_Left", "GG_Icon_Uppercut_Right", "GG_Icon_Jab_Left", "GG_Icon_Jab_Right",
        "Particle_1", "Particle_2", "Particle_3", "Vertical_Yellow", "Vertical_Green", "Vertical_Red"
    };

    /// <summary>
    /// Set by ShortTrack, and left null in tests that never call it.
    /// </summary>
    private string resources;
    private BeatTrackHandler match;
    private DynamicRecognitionManager recognition;
    /// <summary>
    /// Counts the frames on which the recogniser reported a calorie punch; the expected calorie
    /// totals add this to the hits.
    /// </summary>
    private int caloriePunches;
    private Material costume;
    private GameObject venue;
    private PauseScreen pause;
    private AftermatchReportScreen report;

    /// <summary>
    /// The pause and report lambdas write the built screens into fields, so a test can press their
    /// buttons once the game has loaded them.
    /// </summary>
    public MatchTests()
    {
        Singleton<ProfileManager>.Instance.SetInitialShopItems(false);
        scenes["Gameplay_Scene"] = GameplayScene;
        scenes["Gameplay_ToAdd_Default"] = Venue;
        scenes["Pause_Scene"] = () => PauseScene(out pause);
        scenes["Calibration_Scene"] = CalibrationScene;
        scenes["Aftermatch_Report_Scene"] = () => ReportScene(out report);
    }

    internal static GameObject PauseScene(out PauseScreen screen)
    {
        GameObject root;
        screen = MenuScreen<PauseScreen>("Pause_Scene", out root);
        Child(screen.gameObject, "ReturnToMatchBox", typeof(UISelectableBox));
        Child(screen.gameObject, "QuitRoundBox", typeof(UISelectableBox));
        root.SetActive(true);
        return root;
    }

    internal static GameObject CalibrationScene()
    {
        GameObject root, person;
        ScreenTests.Calibration(out root, out person);
        root.SetActive(true);
        return root;
    }

    private static Profile ActiveProfile
    {
        get { return Singleton<ProfileManager>.Instance.ActiveProfile; }
    }

    /// <summary>
    /// Built under an inactive root and activated last, so every component wakes with its
    /// references already assigned.
    /// </summary>
    private GameObject GameplayScene()
    {
        GameObject root = new GameObject("Gameplay");
        root.SetActive(false);
        Child(root, "Main Camera", typeof(Camera), typeof(ScreenOverlay), typeof(GlowEffect)).tag = "MainCamera";
        Child(root, "LookAtPoint");
        Child(Child(root, "FireworkParent"), "Firework", typeof(ParticleSystem));
        iTweenPath path = Child(root, "CameraPath", typeof(iTweenPath)).GetComponent<iTweenPath>();
        path.pathName = "camerapath";
        path.nodes = new[] { new Vector3(0f, 1f, -8f), new Vector3(0f, 0f, -6f) };
        recognition = Child(root, "Recognition", typeof(DynamicRecognitionManager)).GetComponent<DynamicRecognitionManager>();
        recognition.jointProvider = Child(root, "Joints", typeof(CameraTrackingJointsProvider)).GetComponent<CameraTrackingJointsProvider>();
        ObjectPool pool = Child(root, "Pool", typeof(ObjectPool)).GetComponent<ObjectPool>();
        pool.defaultBufferAmount = 4;
        pool.objectPrefabs = Pooled.Select(name => Prefab(name, "Text")).ToArray();

        GameObject gui = Child(root, "GUI");
        GameObject intro = Child(Child(gui, "Panel", typeof(UIPanel)), "IntroTextParent");
        // A leading slash puts the label directly under GUI; the others go under IntroTextParent,
        // and the slash is trimmed from the name.
        foreach (string label in new[] { "SongArtist", "SongName", "ResistanceMode", "WorkoutMode", "/TextGoldenGlove", "/TextSequence" })
        {
            Child(label[0] == '/' ? gui : intro, label.TrimStart('/'), typeof(UILabel));
        }
        Child(Child(gui, "HappinessBar"), "Foreground", typeof(UIFilledSprite));
        GameObject bar = Child(gui, "ProgressBar");
        foreach (string sprite in new[] { "ProgressIndicator", "ProgressLine", "CapLeft", "CapRight", "Icon Bar", "StarBronze", "StarSilver", "StarGold" })
        {
            Child(bar, sprite, typeof(UISprite));
        }
        Child(bar, "TextLabel", typeof(UILabel));
        bar.AddComponent<ProgressBarController>();

        // One object carries the crowd audio and the glove, sequence and happiness controllers,
        // each of which is then handed to the match handler.
        GameObject crowd = Child(root, "Crowd", typeof(AudioSource), typeof(GoldenGloveController), typeof(BeatSequenceController), typeof(HappinessController));
        GoldenGloveController glove = crowd.GetComponent<GoldenGloveController>();
        // The glove shares the test's achievement manager, whose earned flags the tests check.
        glove.achievementManager = achievements;
        glove.guiObject = gui;
        glove.tunnelVision = Child(root, "TunnelVision", typeof(MeshRenderer));
        glove.smokeyPlane = Child(root, "SmokeyPlane", typeof(MeshRenderer));
        glove.laserEffect = Child(root, "Lasers");
        glove.smokeyThingyWhat = Child(root, "Smoke");
        crowd.GetComponent<BeatSequenceController>().guiObject = gui;
        crowd.GetComponent<BeatSequenceController>().lightning = new[] { Child(root, "Lightning") };
        crowd.GetComponent<HappinessController>().boos = new[] { new AudioClip() };

        match = Child(root, "BeatTrack", typeof(AudioSource), typeof(BeatTrackHandler)).GetComponent<BeatTrackHandler>();
        match.targetRing = Child(root, "TargetRing", typeof(MeshFilter), typeof(MeshRenderer));
        match.guiObject = gui;
        match.musicSource = Child(match.gameObject, "AudioObject_MUSIC", typeof(AudioSource)).audio;
        match.goldenGloveController = glove;
        match.beatSequenceController = crowd.GetComponent<BeatSequenceController>();
        match.happinessController = crowd.GetComponent<HappinessController>();

        Game_CharacterSelector fighter = Child(root, "Fighter", typeof(Game_CharacterSelector)).GetComponent<Game_CharacterSelector>();
        // The character prefab carries Animator and GameAnimationController. Its costume is the
        // single material MAT_Default_01, which the first test expects on default_high's Body.
        fighter.characterPrefabs.Add(Prefab("Char_Default", null, typeof(Animator), typeof(GameAnimationController)));
        costume = new Material((Shader)null);
        costume.name = "MAT_Default_01";
        fighter.costumeMaterials.Add(costume);
        Child(Child(root, "default_high"), "Body", typeof(SkinnedMeshRenderer));
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// The components are added once the object is in its parent, so under an inactive root they
    /// wake only when the scene is activated.
    /// </summary>
    internal static new GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = EngineTest.Child(parent, name);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// The prefab is inactive and complete, with its optional child, before Engine.Prefab registers
    /// it.
    /// </summary>
    private static GameObject Prefab(string name, string child, params Type[] components)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        if (child != null)
        {
            Child(prefab, child);
        }
        return Engine.Prefab(prefab);
    }

    /// <summary>
    /// The venue's HUD holds the combo, score and calorie labels that ScoreShown and the assertions
    /// read.
    /// </summary>
    private GameObject Venue()
    {
        venue = new GameObject("venueDefault");
        venue.SetActive(false);
        Child(venue, "Ring & Speakers", typeof(SpeakerAnimScript));
        GameObject hud = Child(venue, "IngameGUI_3D");
        foreach (string value in new[] { "ComboParent", "ScoreParent", "CaloriesParent" })
        {
            Child(Child(hud, value), "Value", typeof(UILabel));
        }
        Child(venue, "SM_SpeakerStackLightsLeft", typeof(MeshRenderer));
        Child(venue, "SM_SpeakerStackLightsRight", typeof(MeshRenderer));
        venue.SetActive(true);
        return venue;
    }

    /// <summary>
    /// The report: header and values, three stars, three buttons.
    /// </summary>
    internal static GameObject ReportScene(out AftermatchReportScreen screen)
    {
        GameObject root;
        screen = MenuScreen<AftermatchReportScreen>("Aftermatch_Report_Scene", out root);
        screen.gameObject.AddComponent<AudioSource>();
        Child(screen.gameObject, "MatchReportHeader", typeof(UILabel));
        foreach (string value in new[] { "Score", "CaloriesBurnt", "TimePlayed", "ResistanceRating", "TrackHighScore" })
        {
            Child(Child(screen.gameObject, value), "Value", typeof(UILabel));
        }
        foreach (string star in new[] { "StarLeft", "StarCenter", "StarRight" })
        {
            GameObject starObject = Child(screen.gameObject, star, typeof(AftermatchStar), typeof(AudioSource));
            Child(starObject, "Sprite_Star");
            Child(starObject, "Sprite_Back");
        }
        foreach (string button in new[] { "ReplayTrackButton", "MainMenuButton", "AchievementsButton" })
        {
            Child(screen.gameObject, button, typeof(UISelectableBox));
        }
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// Finds the UILabel at the slash-separated path under the component and returns its text.
    /// </summary>
    internal static string Text(Component under, string path)
    {
        return GUIHelper.FindWidgetByName<UILabel>(under.transform, path).text;
    }

    /// <summary>
    /// A star counts as shown when its Sprite_Star has an x scale above 0.5.
    /// </summary>
    internal static int Stars(Component report)
    {
        return new[] { "StarLeft", "StarCenter", "StarRight" }.Count(s => GUIHelper.FindGameObjectByName(report.transform, s + "/Sprite_Star").transform.localScale.x > 0.5f);
    }

    /// <summary>
    /// A track of right jabs (the sequence beats by number) in a resources folder of the test's
    /// own, for DUB_FX_RAIN: its beat file, a silent clip of the given seconds and the ring prefabs.
    /// </summary>
    private void ShortTrack(int seconds, float[] times, params int[] sequence)
    {
        // The folder sits under dataPath, so EngineTest's Dispose deletes it with the test.
        resources = Path.Combine(dataPath, "Resources");
        Directory.CreateDirectory(resources);
        Workout workout = new Workout { Mode = WorkoutMode.Endurance };
        for (int i = 0; i < times.Length; i++)
        {
            // Every beat is a right jab. Beats whose index appears in sequence are sequence beats;
            // for example, 0, 3, 4, 5 marks four of six.
            workout.Beats.Add(new Beat { TimeStamp = TimeSpan.FromSeconds(times[i]), Action = BeatAction.RightJab, IsSequenceBeat = sequence.Contains(i) });
        }
        TrackData track = new TrackData();
        track.Workouts.Add(workout);
        // The file is named after the clip with a trailing T, the naming the shipped beat files
        // use.
        using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(resources, "DubFX_RainT.bytes"))))
        {
            track.SaveGameFormat(writer);
        }
        using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(resources, "DubFX_Rain.wav"))))
        {
            // Writes a RIFF/WAVE header, then a data chunk of seconds * 100 zero bytes: 12 seconds
            // give 1200 bytes of silence.
            writer.Write("RIFF\0\0\0\0WAVEfmt ".ToCharArray());
            writer.Write(16);
            writer.Write(new byte[] { 1, 0, 1, 0, 100, 0, 0, 0, 100, 0, 0, 0, 1, 0, 8, 0 });
            writer.Write("data".ToCharArray());
            writer.Write(seconds * 100);
            writer.Write(new byte[seconds * 100]);
        }
        // The ring prefabs only need to exist as files, so they are left empty.
        File.WriteAllText(Path.Combine(resources, "circle.prefab"), "");
        File.WriteAllText(Path.Combine(resources, "doubleCircle.prefab"), "");
    }

    /// <summary>
    /// From the track select's call: the gameplay scene loads, then the venue and the track.
    /// </summary>
    private void StartMatch(GameplayMode mode)
    {
        GameManager game = Singleton<GameManager>.Instance;
        game.CurrentGameplayMode = mode;
        if (mode == GameplayMode.Normal)
        {
            // Normal mode takes the track from the active profile by its ID; Quickplay leaves the
            // choice to the game.
            game.CurrentTrackData = ActiveProfile.GetTrackByIDString("DUB_FX_RAIN");
        }
        // The resources folder is set only while the gameplay scene loads and its first frame
        // runs. The finally block clears it even if the load throws, so it cannot leak into later
        // steps or tests.
        Environment.SetEnvironmentVariable(Resources.PathSetting, resources);
        try
        {
            GameObjectSingleton<MenuManager>.Instance.ChangeToGameplayScene(true);
            // One frame in guard starts the match.
            Step(guard, Frame);
        }
        finally
        {
            Environment.SetEnvironmentVariable(Resources.PathSetting, null);
        }
    }

    private void Step(Skeleton pose, float seconds)
    {
        FeedAndStep(pose, seconds);
        // Counted after the frame, so a calorie punch registered during that frame is included.
        caloriePunches += recognition != null && recognition.IsCalorie ? 1 : 0;
    }

    /// <summary>
    /// Plays on until done (or the seconds have passed): in guard, and for each beat that jabAt gives a
    /// height for, a right jab once the beat has fallen to it. Frames are short near a beat.
    /// </summary>
    private void Play(Func<bool> done, Func<int, float?> jabAt, float seconds = 120f)
    {
        // Stops as soon as done returns true or the time runs out, whichever comes first; the end
        // time is fixed from Time.time on entry.
        for (float end = Time.time + seconds; !done() && Time.time < end; )
        {
            GameBeat next = NextRing();
            // The index passed is outcomes.Count, the next beat to be resolved. A null height lets
            // that ring pass as a miss.
            float? at = next == null ? null : jabAt(outcomes.Count);
            // Rings fall, so the jab starts on the first frame the ring's y is at or below the
            // height; the whole jab then runs at one frame per pose.
            if (at != null && next.CurPosition.y <= at)
            {
                foreach (Skeleton pose in RecognitionTests.RightJab)
                {
                    Step(pose, Frame);
                }
            }
            else
            {
                // Once the next ring is below -0.1, steps shrink from 0.05 s to one frame, so the
                // jab height is not stepped past.
                Step(guard, next != null && next.CurPosition.y < -0.1f ? Frame : 0.05f);
            }
        }
    }

    /// <summary>
    /// Plays on to the report, then six seconds more for its count-up and stars.
    /// </summary>
    private void Finish(Func<int, float?> jabAt)
    {
        // The first call ends when the report screen has been built; the second plays six more
        // seconds.
        Play(() => report != null, jabAt);
        Play(() => false, jabAt, 6f);
    }

    /// <summary>
    /// -0.45 lies in the Green zone, whatever the beat.
    /// </summary>
    private static float? Green(int beat)
    {
        return -0.45f;
    }

    /// <summary>
    /// What a hit at that height scores, by its zone, times the multiplier.
    /// </summary>
    private static double Score(float height, int multiplier)
    {
        // For a green hit at the zone's middle, d = 0.5, the score is 400 * 1 * 2 = 800.
        // EarlyYellow runs from 200 at d = 0 towards 400 at d = 1, and LateYellow mirrors it, so
        // yellow scores most next to green.
        float d = ZoneHandler.getNormalisedDistanceThroughZone(height);
        switch (ZoneHandler.GetZone(height))
        {
            case ZoneColor.EarlyYellow:
                return 200 * (1f + d) * multiplier;
            case ZoneColor.LateYellow:
                return 200 * (1f + (1f - d)) * multiplier;
            default:
                return 400 * ((1.0 - Math.Abs(d - 0.5)) * 2) * multiplier;
        }
    }

    private string ScoreShown()
    {
        return Text(venue.transform, "ScoreParent/Value");
    }

    [Fact]
    public void AMatchScoresJabsInTheZoneCountsAMissAndEndsWithTheSavedProfileAndTheFilledReport()
    {
        // Five beats 1.5 s apart in a 12 s clip, at resistance level 2.
        ShortTrack(12, new[] { 2f, 3.5f, 5f, 6.5f, 8f });
        ActiveProfile.Options.ResistanceLevel = 2;
        StartMatch(GameplayMode.Normal);

        Assert.Equal(new[] { "Dub FX", "The Rain Is Gone", "Resistance Level: Medium", "Workout Mode: Endurance" },
            new[] { "SongArtist", "SongName", "ResistanceMode", "WorkoutMode" }.Select(l => Text(match.guiObject.transform, "IntroTextParent/" + l)));
        Assert.Same(costume, GameObject.Find("default_high").GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial);
        // Beat 1 is left to pass, and play stops once four beats are resolved.
        Play(() => outcomes.Count == 4, beat => beat == 1 ? null : Green(beat));
        Assert.Equal(ZoneColor.Green, ZoneHandler.GetZone(outcomes[0]));
        // A missed beat is recorded as NaN.
        Assert.True(float.IsNaN(outcomes[1]));
        // The hits on beats 2 and 3, after the miss, make the combo 2x.
        Assert.Equal("2x", Text(venue.transform, "ComboParent/Value"));
        // Remaining time is 12 minus the music time plus the last frame's delta, truncated. For
        // example, 6.6 s played with a 0.05 s frame shows "Time Remaining: 0:05".
        Assert.Equal("Time Remaining: 0:0" + (int)(12f - match.musicSource.time + Time.deltaTime), Text(match.guiObject.transform, "ProgressBar/TextLabel"));
        // At this point exactly one GameBeat's material has this base colour.
        Assert.Equal(1, ((GameBeat[])Object.FindObjectsOfType(typeof(GameBeat))).Count(b => b.renderer.material.GetColor("_BaseColor") == new Color(0.22352941f, 0.8117647f, 0.96862745f, 1f)));

        Finish(Green);
        // Misses score nothing, every hit counts at multiplier 1, and the label shows the sum
        // rounded to a whole number.
        double score = outcomes.Where(h => !float.IsNaN(h)).Sum(h => Score(h, 1));
        Assert.Equal(score.ToString("F0"), ScoreShown());
        // The last three beats were all hit, so the combo ends at 3x.
        Assert.Equal("3x", Text(venue.transform, "ComboParent/Value"));
        // The crowd's happiness bar: 10 of 21 at the start, four greens up and one miss down.
        Assert.Equal(13f / 21f, GUIHelper.FindWidgetByName<UIFilledSprite>(match.guiObject.transform, "HappinessBar/Foreground").fillAmount, 5);
        // A hit and a punch the recogniser counts each burn 0.175 kcal at resistance 2.
        float calories = (4 + caloriePunches) * 0.175f;
        // Shown with three decimals: 4 hits and 6 recogniser punches would give 10 * 0.175 =
        // 1.750.
        Assert.Equal(calories.ToString("F3"), Text(venue.transform, "CaloriesParent/Value"));
        Assert.Contains("Aftermatch_Report_Scene", loadedLevels);

        // The report shows the score with thousands separators, the calories rounded to a whole
        // number, the clip's 12 s, the resistance level, and the score again as the track's high
        // score.
        Assert.Equal(new[] { "You Have Won The Match", ((int)score).ToString("N0"), calories.ToString("F0"), "12s", "2", ((int)score).ToString() },
            new[] { "MatchReportHeader", "Score/Value", "CaloriesBurnt/Value", "TimePlayed/Value", "ResistanceRating/Value", "TrackHighScore/Value" }.Select(l => Text(report, l)));
        // Four of five beats is 80 %, which earns two stars.
        Assert.Equal(2, Stars(report));
        Assert.True(achievements.GetAchievementEarned("ACH12"));

        // With the ProfileManager singleton dropped, the next ActiveProfile read goes through a
        // new manager, so the stats below must be the ones that were saved.
        SetStatic(typeof(Singleton<ProfileManager>), "instance", null);
        ProfileTrackModeStats stats = ActiveProfile.GetTrackByIDString("DUB_FX_RAIN").GetStatsForMode(WorkoutMode.Endurance);
        // The run of three hits still going at the end is the best streak.
        Assert.Equal(new double[] { (int)score, 1, 80, 3, 4, 12 }, new double[] { stats.BestScore, stats.TimesCompleted, stats.BestAccuracy, stats.BestBeatStreak, stats.TotalPerfectBeats, stats.TotalTimeSeconds });
        Assert.Equal(calories, stats.TotalCalories, 3);
    }

    [Fact]
    public void YellowHitsScoreUpToFourHundredNextToGreenAndGreenHitsUpToEightHundredAtItsCentre()
    {
        // Four beats with one jab height for each zone case, from early yellow through green to
        // late yellow.
        ShortTrack(10, new[] { 2f, 3.5f, 5f, 6.5f });
        StartMatch(GameplayMode.Normal);
        float[] jabAt = { -0.19f, -0.34f, -0.45f, -0.62f };

        Play(() => outcomes.Count == 4, beat => jabAt[beat]);
        Play(() => false, Green, 1f);

        Assert.Equal(new[] { ZoneColor.EarlyYellow, ZoneColor.Green, ZoneColor.Green, ZoneColor.LateYellow }, outcomes.Select(ZoneHandler.GetZone));
        Assert.Equal(outcomes.Sum(h => Score(h, 1)).ToString("F0"), ScoreShown());
        // Green's middle, -0.55, scores the 800 maximum, as worked in Score.
        Assert.Equal(800.0, Score(-0.55f, 1), 6);
    }

    [Fact]
    public void TwentyFiveHitsInARowTripleTheScoreUntilTheGoldenGloveRunsOutThirtySecondsLater()
    {
        // 27 beats 1.2 s apart from 2 s end at 33.2 s, in a 70 s clip that leaves room for the
        // glove's 30 s.
        ShortTrack(70, Enumerable.Range(0, 27).Select(i => 2f + i * 1.2f).ToArray());
        StartMatch(GameplayMode.Normal);
        GoldenGloveController glove = match.goldenGloveController;

        Play(() => outcomes.Count == 24, Green);
        Assert.False(glove.GoldenGloveActive);
        // The 25th hit in a row turns on the glove and its lasers.
        Play(() => outcomes.Count == 25, Green);
        float started = Time.time;
        Assert.True(glove.GoldenGloveActive && glove.laserEffect.activeSelf);
        Play(() => outcomes.Count == 27, Green);
        Play(() => false, Green, 1f);
        // The first 25 hits score at 1x and the two after them at 3x.
        Assert.Equal((outcomes.Take(25).Sum(h => Score(h, 1)) + outcomes.Skip(25).Sum(h => Score(h, 3))).ToString("F0"), ScoreShown());
        Assert.True(achievements.GetAchievementEarned("ACH05"));

        // At 29.5 s after it began the glove still triples; by 30.5 s it is off and the multiplier
        // is back to 1.
        Play(() => Time.time > started + 29.5f, Green);
        Assert.Equal(3, glove.ScoreMultiplier);
        Play(() => Time.time > started + 30.5f, Green);
        Assert.False(glove.GoldenGloveActive || glove.laserEffect.activeSelf);
        Assert.Equal(1, glove.ScoreMultiplier);
    }

    [Fact]
    public void ASequencePaysFiveThousandOnlyWhenEveryBeatOfItIsHit()
    {
        // Sequence beats are 0 to 2 and 4 to 6, with 3 and 7 ordinary. Missing beat 5 spoils the
        // second run, so only the first pays 5000.
        ShortTrack(16, new[] { 2f, 3.2f, 4.4f, 5.6f, 6.8f, 8f, 9.2f, 10.4f }, 0, 1, 2, 4, 5, 6);
        StartMatch(GameplayMode.Normal);

        Play(() => outcomes.Count == 8, beat => beat == 5 ? null : Green(beat));
        Play(() => false, Green, 1f);

        Assert.Equal((outcomes.Where(h => !float.IsNaN(h)).Sum(h => Score(h, 1)) + 5000).ToString("F0"), ScoreShown());
    }

    [Fact]
    public void ASingleSequenceBeatIsARunOfItsOwnAndARunEndingTheTrackPaysToo()
    {
        // A run of one, an ordinary beat missed, then a run on the last three beats.
        ShortTrack(12, new[] { 2f, 3.2f, 4.4f, 5.6f, 6.8f, 8f }, 0, 3, 4, 5);
        StartMatch(GameplayMode.Normal);

        Play(() => outcomes.Count == 6, beat => beat == 1 ? null : Green(beat));
        Play(() => false, Green, 1f);

        // Both runs pay, beat 0 on its own and beats 3 to 5 at the end, for 2 * 5000. The missed
        // beat 1 is not a sequence beat, so it spoils neither run.
        Assert.Equal((outcomes.Where(h => !float.IsNaN(h)).Sum(h => Score(h, 1)) + 10000).ToString("F0"), ScoreShown());
    }

    /// <summary>
    /// With four beats, 1 hit is 25 % for one star, 3 hits are 75 % for two and 4 hits are 100 %
    /// for three. The progress bar's bronze star is lit in every case, and silver from two hits.
    /// </summary>
    [Theory]
    [InlineData(1, 1)]
    [InlineData(3, 2)]
    [InlineData(4, 3)]
    public void AWinGivesAStarFromAQuarterOfTheBeatsHitTwoFromHalfAndThreeFromEightyFivePercent(int hits, int stars)
    {
        ShortTrack(8, new[] { 2f, 3.2f, 4.4f, 5.6f });
        StartMatch(GameplayMode.Normal);

        Finish(beat => beat < hits ? Green(beat) : null);

        Assert.Equal("You Have Won The Match", Text(report, "MatchReportHeader"));
        Assert.Equal(stars, Stars(report));
        Assert.Equal(new[] { true, hits >= 2, false }, new[] { "StarBronze", "StarSilver", "StarGold" }.Select(s => GUIHelper.FindWidgetByName<UISprite>(match.guiObject.transform, s).enabled));
    }

    [Fact]
    public void QuickplayPlaysARandomTrackAndModeIsLostWhenTheCrowdTurnsAndWritesNoStats()
    {
        // Without ShortTrack, the game picks the track and the mode itself.
        StartMatch(GameplayMode.Quickplay);
        GameManager game = Singleton<GameManager>.Instance;
        Assert.Contains(game.CurrentWorkoutMode, new[] { WorkoutMode.Endurance, WorkoutMode.HillClimb, WorkoutMode.Interval });
        Assert.Equal("Workout Mode: " + game.CurrentWorkoutMode, Text(match.guiObject.transform, "IntroTextParent/WorkoutMode"));

        Finish(beat => null);

        // With no jabs, ten misses take happiness from 10 of 21 down to 0, and the match is lost.
        Assert.Equal(10, outcomes.Count(float.IsNaN));
        Assert.Equal(0, match.happinessController.HappinessCount);
        Assert.Equal("You Have Lost The Match", Text(report, "MatchReportHeader"));
        Assert.Equal(0, Stars(report));
        // A lost quickplay adds no time to the track's stats and records no session.
        Assert.Equal(0.0, game.CurrentTrackData.GetStatsForMode(game.CurrentWorkoutMode).TotalTimeSeconds);
        Assert.Empty(ActiveProfile.Sessions);
    }

    [Fact]
    public void PPausesTheMatchReturnGoesThroughCalibrationAndResumesAndQuitKeepsTheTimeAndCalories()
    {
        // Six beats two seconds apart in a 20 s clip.
        ShortTrack(20, new[] { 2f, 4f, 6f, 8f, 10f, 12f });
        StartMatch(GameplayMode.Normal);
        Animator fighter = ((GameAnimationController)Object.FindObjectOfType(typeof(GameAnimationController))).GetComponent<Animator>();
        Play(() => outcomes.Count == 2, Green);

        // P is held for one frame to pause.
        Input.Press(KeyCode.P);
        Step(guard, Frame);
        Input.Release(KeyCode.P);
        float pausedAt = match.musicSource.time;
        Play(() => false, Green, 2f);
        Assert.Contains("Pause_Scene", loadedLevels);
        // Two seconds of pause leave the music time where it stopped, with the gameplay delta and
        // the fighter's animator speed both at 0.
        Assert.Equal(pausedAt, match.musicSource.time);
        Assert.True(GameSceneSingleton<GameplayManager>.Instance.DeltaTime == 0f && fighter.speed == 0f);

        // Return goes through the calibration scene, and Play waits up to 15 s for the music to
        // play again.
        GUIHelper.FindWidgetByName<UISelectableBox>(pause.transform, "ReturnToMatchBox").Pressed();
        Play(() => match.musicSource.isPlaying, Green, 15f);
        Assert.Contains("Calibration_Scene", loadedLevels);
        // Rewound by two seconds, then played on for the frame it resumed in.
        Assert.Equal(pausedAt - 2f, match.musicSource.time - Time.deltaTime, 3);
        Assert.Equal(1f, fighter.speed);
        Play(() => outcomes.Count == 3, Green);
        // The first beat after resuming can still be hit.
        Assert.False(float.IsNaN(outcomes[2]));

        Input.Press(KeyCode.P);
        Step(guard, Frame);
        Input.Release(KeyCode.P);
        Play(() => false, Green, 1f);
        // Quitting saves the time played and the calories: 3 hits plus the recogniser's punches,
        // each worth the profile's BMICalculator value, with no completion counted.
        GUIHelper.FindWidgetByName<UISelectableBox>(pause.transform, "QuitRoundBox").Pressed();
        ProfileTrackModeStats stats = ActiveProfile.GetTrackByIDString("DUB_FX_RAIN").GetStatsForMode(WorkoutMode.Endurance);
        Assert.Equal(match.musicSource.time, stats.TotalTimeSeconds, 3);
        Assert.Equal((3 + caloriePunches) * BMICalculator.CalculateFromProfile(ActiveProfile), stats.TotalCalories, 3);
        Assert.Equal(0, stats.TimesCompleted);
        // Two frames later the main menu has loaded and the match object is destroyed, so it
        // compares equal to null.
        RunFrames(2);
        Assert.Equal("Main_Menu_Scene", loadedLevels.Last());
        Assert.True(match == null);
    }

    [Fact]
    public void TheReportCountsTheScoreUpShowsItsValuesAndStarsAndItsButtonsLeadOn()
    {
        // With no builder for it, pressing ReplayTrackButton only records Gameplay_Scene in
        // loadedLevels.
        scenes.Remove("Gameplay_Scene");
        foreach (TrackItem track in new TrackDataProvider().GetItems())
        {
            ActiveProfile.GetTrackByIDString(track.TrackID).GetStatsForMode(WorkoutMode.Endurance).BestAccuracy = 90;
        }
        AftermatchReportScreen screen;
        ReportScene(out screen);
        RunFrames(1);

        screen.SetTrackCompleted(true);
        screen.UpdateScore(1000);
        screen.UpdateCaloriesBurnt(12.6f);
        screen.UpdateTimePlayed(65);
        screen.UpdateResistanceRating(3);
        screen.UpdateHighscore(1500);
        screen.UpdateStars(2);
        // After 25 frames the score has counted up to half of 1000.
        RunFrames(25);
        Assert.Equal("500", Text(screen, "Score/Value"));
        RunFrames(100);
        // By now every value is in place: 12.6 kcal rounds to 13, 65 s shows as 1m 5s, and the
        // high score has no separator.
        Assert.Equal(new[] { "You Have Won The Match", "1,000", "13", "1m 5s", "3", "1500" },
            new[] { "MatchReportHeader", "Score/Value", "CaloriesBurnt/Value", "TimePlayed/Value", "ResistanceRating/Value", "TrackHighScore/Value" }.Select(l => Text(screen, l)));
        Assert.Equal(2, Stars(screen));
        Assert.True(achievements.GetAchievementEarned("ACH61"));

        screen.ShowInstantReplayAchievementTooltip();
        // After these three presses, the four loads recorded must be exactly these, in this order.
        foreach (string button in new[] { "AchievementsButton", "MainMenuButton", "ReplayTrackButton" })
        {
            GUIHelper.FindWidgetByName<UISelectableBox>(screen.transform, button).Pressed();
        }
        RunFrames(1);
        Assert.True(achievements.GetAchievementEarned("ACH22"));
        Assert.Equal(new[] { "Profile_Achievements_Scene", "MenuBackground_MSG_Scene", "Main_Menu_Scene", "Gameplay_Scene" }, loadedLevels);
    }

    [Fact]
    public void TheDiagnosticAsksForALeftUppercutEveryTwoSecondsAndShowsTheShareHit()
    {
        GameObject root = new GameObject("Diagnostic");
        root.SetActive(false);
        // Built under an inactive root like the gameplay scene, with one highlight sprite named
        // after each of the six punches.
        BeatTrackDiag diag = Child(root, "Diag", typeof(BeatTrackDiag)).GetComponent<BeatTrackDiag>();
        diag.dynammicRecognitionManager = recognition = Child(root, "Recognition", typeof(DynamicRecognitionManager)).GetComponent<DynamicRecognitionManager>();
        recognition.jointProvider = Child(root, "Joints", typeof(CameraTrackingJointsProvider)).GetComponent<CameraTrackingJointsProvider>();
        diag.uppercutLeftObject = Child(root, "UppercutLeft");
        diag.uiObject = Child(root, "UI");
        foreach (string punch in new[] { "LeftJab", "RightJab", "LeftHook", "RightHook", "LeftUppercut", "RightUppercut" })
        {
            Child(diag.uiObject, punch + "Highlight", typeof(UISprite));
        }
        diag.hitPercentageLabel = Child(diag.uiObject, "HitPercentage", typeof(UILabel)).GetComponent<UILabel>();
        diag.gameState = BeatTrackDiag.GameplayStates.Playing;
        root.SetActive(true);
        GameObject highlight = GUIHelper.FindGameObjectByName(diag.uiObject.transform, "LeftUppercutHighlight");

        // 125 frames, a little over two seconds, bring up the left uppercut prompt while its
        // highlight is still off.
        for (int i = 0; i < 125; i++)
        {
            Step(guard, Frame);
        }
        Assert.True(diag.uppercutLeftObject.activeSelf);
        Assert.False(highlight.activeSelf);
        // The LH pose at .45, .55 for 8 frames, then at .45, .20 for 4, answers the prompt; one
        // hit out of one request reads 100%.
        foreach (Skeleton pose in Enumerable.Repeat(RecognitionTests.Pose(RecognitionTests.LH, .45f, .55f), 8).Concat(Enumerable.Repeat(RecognitionTests.Pose(RecognitionTests.LH, .45f, .20f), 4)))
        {
            Step(pose, Frame);
        }
        Assert.Equal("100%", diag.hitPercentageLabel.text);
        Assert.True(highlight.activeSelf);

        for (int i = 0; i < 240; i++)
        {
            Step(guard, Frame);
        }
        // Four more seconds in guard leave a further request unanswered, so the share falls to
        // 50%.
        Assert.Equal("50%", diag.hitPercentageLabel.text);
    }
}
