/*
 * Drives a tutorial scene built in code through the engine's frames. StartTutorial loads it, Play
 * feeds either the guard pose or the next ring's move on each frame, and Step records every new
 * start and end message so tests can compare the full sequences. Builders registered in the
 * constructor fill the hud, tutorial, progressBar, pause and report fields as their scenes load,
 * and the tests read those fields afterwards. Ring results come from the base class's outcomes
 * list, where a ring let pass is NaN. Each hit's green-zone score is summed to check the report's
 * total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeatPlacer.Data;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using Gameplay;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static RecognitionTests;

/// <summary>
/// The tutorial: its scene as the editor holds it, a player before the camera stand-in who throws
/// each stage's punches at the rings (or lets chosen rings pass), the pause, calibration and
/// report scenes.
/// </summary>
public class TutorialTests : RingTest
{
    /// <summary>
    /// Names of the report's stat parents; the report builder gives each a Value label, and the
    /// main test reads them as "name/Value".
    /// </summary>
    private static readonly string[] Values = { "SectionsPerfected", "StageAttempts", "MedalsAchieved", "TimePlayed", "Score", "CaloriesBurned" };

    /// <summary>
    /// The start and the end messages as they change, "header|value".
    /// </summary>
    private readonly List<string> starts = new List<string>(), ends = new List<string>();
    /// <summary>
    /// Filled when the tutorial scene is built; this field and the four below stay null until their
    /// scenes load.
    /// </summary>
    private TutorialTrackHandler tutorial;
    private Tutorial3DGuiHandler hud;
    private GameObject progressBar;
    private PauseScreen pause;
    private AftermatchReportScreenTutorial report;

    /// <summary>
    /// Each builder runs when its scene name is loaded, which is how pause and report get filled.
    /// </summary>
    public TutorialTests()
    {
        scenes["Tutorial_Scene"] = TutorialScene;
        scenes["Pause_Scene"] = () => MatchTests.PauseScene(out pause);
        scenes["Calibration_Scene"] = MatchTests.CalibrationScene;
        scenes["Aftermatch_Report_Scene_Tutorial"] = () =>
        {
            GameObject root;
            // The report's root is activated only after the labels and buttons below are added.
            report = MenuScreen<AftermatchReportScreenTutorial>("Aftermatch_Report_Scene_Tutorial", out root);
            Add(report.gameObject, "MatchReportHeader", typeof(UILabel));
            foreach (string value in Values)
            {
                Add(Add(report.gameObject, value), "Value", typeof(UILabel));
            }
            Add(report.gameObject, "ReplayTrackButton", typeof(UISelectableBox));
            Add(report.gameObject, "MainMenuButton", typeof(UISelectableBox));
            root.SetActive(true);
            return root;
        };
    }

    private static Profile ActiveProfile
    {
        get { return Singleton<ProfileManager>.Instance.ActiveProfile; }
    }

    private static GameObject Add(GameObject parent, string name, params Type[] components)
    {
        return MatchTests.Child(parent, name, components);
    }

    private GameObject TutorialScene()
    {
        GameObject root = new GameObject("Tutorial");
        root.SetActive(false);
        // Tagged so Camera.main finds it; the main test compares its position with the path's last
        // node.
        Add(root, "Main Camera", typeof(Camera)).tag = "MainCamera";
        GameObject fireworks = Add(root, "FireworkParent");
        Add(fireworks, "Fireworks", typeof(ParticleSystem));
        Add(fireworks, "FireworksBig", typeof(ParticleSystem));
        iTweenPath path = Add(root, "CameraPath", typeof(iTweenPath)).GetComponent<iTweenPath>();
        path.pathName = "camerapath";
        // Once the intro ends, the camera must stand on the second node, (0, 0, -6).
        path.nodes = new[] { new Vector3(0f, 1f, -8f), new Vector3(0f, 0f, -6f) };
        DynamicRecognitionManager recognition = Add(root, "Recognition", typeof(DynamicRecognitionManager)).GetComponent<DynamicRecognitionManager>();
        recognition.jointProvider = Add(root, "Joints", typeof(CameraTrackingJointsProvider)).GetComponent<CameraTrackingJointsProvider>();
        // The pool gets one inactive prefab for each MatchTests.Pooled name, each with a Text
        // child.
        Add(root, "Pool", typeof(ObjectPool)).GetComponent<ObjectPool>().objectPrefabs = MatchTests.Pooled.Select(name =>
        {
            GameObject prefab = new GameObject(name);
            prefab.SetActive(false);
            Child(prefab, "Text");
            return Engine.Prefab(prefab);
        }).ToArray();

        GameObject gui2D = Add(root, "GUI2D");
        progressBar = Add(gui2D, "ProgressBarParent");
        Add(progressBar, "ProgressLine", typeof(UISlicedSprite));
        foreach (string sprite in new[] { "ProgressIndicator", "CapLeft", "CapRight", "Icon Bar" })
        {
            Add(progressBar, sprite, typeof(UISprite));
        }
        // The intro text starts 800 up; the main test sees it at 0 two seconds in and at -800 once
        // the first end message shows.
        Add(gui2D, "IntroTextParent").transform.localPosition = new Vector3(0f, 800f, 0f);
        gui2D.AddComponent<Tutorial2DGuiHandler>();

        hud = Add(root, "GUI3D").AddComponent<Tutorial3DGuiHandler>();
        // The order matters: indexes 0 to 2 become the combo, start and end message parents set
        // below.
        GameObject[] parents = new[] { "ComboParent", "StartMessage", "EndMessage", "ScoreParent", "CaloriesParent" }.Select(p => Add(hud.gameObject, p)).ToArray();
        foreach (GameObject parent in parents)
        {
            Add(parent, "Value", typeof(UILabel));
            Add(parent, "Header", typeof(UILabel));
        }
        hud.connectedBeatsParent = parents[0];
        hud.startMessageParent = parents[1];
        hud.endMessageParent = parents[2];

        tutorial = Add(root, "Tutorial", typeof(AudioSource), typeof(TutorialTrackHandler)).GetComponent<TutorialTrackHandler>();
        tutorial.lookAtPoint = Add(root, "LookAtPoint");
        tutorial.beatSequenceController = Add(root, "Sequence", typeof(BeatSequenceController)).GetComponent<BeatSequenceController>();
        tutorial.beatSequenceController.guiObject = gui2D;
        tutorial.beatSequenceController.lightning = new GameObject[0];
        tutorial.gui2D = gui2D.GetComponent<Tutorial2DGuiHandler>();
        tutorial.gui3D = hud;
        tutorial.audioSource = Add(root, "Music", typeof(AudioSource)).GetComponent<AudioSource>();
        tutorial.characterAnimController = Add(root, "Fighter", typeof(Animator), typeof(GameAnimationController)).GetComponent<GameAnimationController>();
        // Several fields share one clip array and one clip; no test checks which sound plays.
        tutorial.goodMessageAudio = tutorial.badMessageAudio = tutorial.punchAudio = new[] { new AudioClip() };
        tutorial.fireworkSFXSmall = tutorial.fireworkSFXBig = new AudioClip();
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// The frames of each move from the guard: recognition.md's jab and the hook and uppercut of
    /// the recognition tests, mirrored for the left hand.
    /// </summary>
    private static Skeleton[] Move(BeatAction action)
    {
        // Left actions are recognised by their enum name; for them x mirrors every horizontal
        // coordinate, so 0.62 becomes 0.38.
        bool left = action.ToString().StartsWith("Left");
        float hand = left ? LH : RH, elbow = left ? LE : RE;
        Func<float, float> x = v => left ? 1f - v : v;
        Skeleton g = Pose();
        switch (action)
        {
            case BeatAction.LeftJab:
            case BeatAction.RightJab:
                // Jab: 3 guard frames, 6 with hand and elbow forward and 3 guard frames again, 12
                // in all.
                return Enumerable.Repeat(g, 3).Concat(Enumerable.Repeat(Pose(hand, x(.62f), .36f, elbow, x(.61f), .38f), 6)).Concat(Enumerable.Repeat(g, 3)).ToArray();
            case BeatAction.LeftHook:
            case BeatAction.RightHook:
                // Hook: 8 guard frames, then 6 with hand and elbow level at height 0.45.
                return Enumerable.Repeat(g, 8).Concat(Enumerable.Repeat(Pose(hand, x(.45f), .45f, elbow, x(.60f), .45f), 6)).ToArray();
            default:
                // Every other action, the uppercuts included: 8 frames with the hand at height
                // 0.55, then 4 with it at 0.20.
                return Enumerable.Repeat(Pose(hand, x(.55f), .55f), 8).Concat(Enumerable.Repeat(Pose(hand, x(.55f), .20f), 4)).ToArray();
        }
    }

    /// <summary>
    /// From calibration's call, the player tracked: the tutorial scene loads.
    /// </summary>
    private void StartTutorial()
    {
        // The guard frame before the change has the player tracked when gameplay is chosen;
        // untracked, the pause scene loads as well, as the pause test shows.
        Step(guard, Frame);
        GameObjectSingleton<MenuManager>.Instance.ChangeToGameplayScene(false);
        Step(guard, Frame);
    }

    private void Step(Skeleton pose, float seconds)
    {
        FeedAndStep(pose, seconds);
        // hud stays null until the tutorial scene is built, so messages are recorded only from
        // then on.
        if (hud != null)
        {
            Shown(starts, "StartMessage");
            Shown(ends, "EndMessage");
        }
    }

    private void Shown(List<string> messages, string parent)
    {
        string message = MatchTests.Text(hud, parent + "/Header") + "|" + MatchTests.Text(hud, parent + "/Value");
        // An empty header and value join to "|" and are skipped. A message equal to the last one
        // recorded is skipped too, so each change is recorded once, while a message that returns
        // after a different one is recorded again.
        if (message != "|" && message != messages.LastOrDefault())
        {
            messages.Add(message);
        }
    }

    /// <summary>
    /// Plays on until done (or the seconds have passed): in guard, and for each ring that hit says
    /// yes to (by its number), the ring's move once it has fallen to the zone. Frames are short
    /// near a ring.
    /// </summary>
    private void Play(Func<bool> done, Func<int, bool> hit, float seconds = 300f)
    {
        for (float end = Time.time + seconds; !done() && Time.time < end; )
        {
            GameBeat next = NextRing();
            // hit is given outcomes.Count, the number of rings already resolved, so argument n
            // refers to the ring whose result will land in outcomes[n].
            if (next != null && next.CurPosition.y <= -0.4f && hit(outcomes.Count))
            {
                foreach (Skeleton pose in Move(next.Beat.Action))
                {
                    // All frames of the move are fed in one go, so the loop's done and time checks
                    // wait until the move is over.
                    Step(pose, Frame);
                }
            }
            else
            {
                // Guard frames last Frame once a ring has fallen below 0 and 0.05 s otherwise, so
                // waiting goes quickly while the zone is crossed in fine steps.
                Step(guard, next != null && next.CurPosition.y < 0f ? Frame : 0.05f);
            }
        }
    }

    /// <summary>
    /// What a hit in the green zone scores: 400 at its edges up to 800 at its centre.
    /// </summary>
    private static double Green(float height)
    {
        Assert.Equal(ZoneColor.Green, ZoneHandler.GetZone(height));
        // At the zone's centre the normalised distance is 0.5 and the score 800; at either edge it
        // is 0 or 1 and the score 800 × 0.5 = 400; a quarter of the way in scores 800 × 0.75 =
        // 600.
        return 800 * (1 - Math.Abs(ZoneHandler.getNormalisedDistanceThroughZone(height) - 0.5));
    }

    [Fact]
    public void ATutorialOnFedFramesPassesItsStagesRetriesAFailureSkipsAfterFourAndEndsInTheFilledReport()
    {
        StartTutorial();
        Transform intro = GameObject.Find("IntroTextParent").transform;
        // Two seconds in, the intro text has come down to 0 while the camera is still moving along
        // its path.
        Play(() => Time.timeSinceLevelLoad > 2f, beat => false);
        Assert.Equal(0f, intro.localPosition.y);
        Assert.NotEqual(new Vector3(0f, 0f, -6f), Camera.main.transform.position);
        // The first end message marks the end of the intro: by then the text has moved on to -800
        // and the camera stands on the path's last node.
        Play(() => ends.Count > 0, beat => false);
        Assert.Equal(-800f, intro.localPosition.y);
        Assert.Equal(new Vector3(0f, 0f, -6f), Camera.main.transform.position);
        Assert.Equal("Watch your avatar|to learn the moves", ends[0]);

        // Stage 1 fails once (its third ring let pass) and is passed at the retry; stage 4 fails
        // four times and is skipped.
        Play(() => report != null, beat => beat != 5 && (beat < 15 || beat > 26));
        RunFrames(2);

        // Retries and the skipped stage's attempts repeat the previous start message, which Shown
        // drops, so nine distinct starts remain: six move stages, the mix-up banner and two
        // combination sizes.
        Assert.Equal(new[] { "Left Hook", "Right Hook", "Left Uppercut", "Right Uppercut", "Left Jab", "Right Jab" }.Select(m => "Try to hit 3|" + m)
            .Concat(new[] { "Basic Moves passed|Let's mix it up!", "Try to hit 3|Combination", "Try to hit 4|Combination" }), starts);
        Assert.Single(ends, m => m == "Moving on...|");
        Assert.Equal("Congratulations!|Basic Training Complete", ends.Last());
        // Forty rings in all: 27 hits and 13 rings let pass, ring 5 in stage 1 and the twelve of
        // stage 4's four failed attempts (rings 15 to 26).
        Assert.Equal(40, outcomes.Count);
        Assert.Equal(new[] { 5 }.Concat(Enumerable.Range(15, 12)), Enumerable.Range(0, 40).Where(i => float.IsNaN(outcomes[i])));
        // There are nine enabled segments, one per section: the fifth, for the skipped stage 4, is
        // yellow and the rest are green; yellow is matched through ToString.
        Assert.Equal("GGGGYGGGG", string.Concat(progressBar.GetComponentsInChildren<UISlicedSprite>().Where(s => s.enabled).Select(s => s.color == Color.green ? "G" : s.color.ToString() == Color.yellow.ToString() ? "Y" : "?")));

        // The rings of the failed attempt keep their calories but not their score; the four
        // sequence rings of the last stage all hit pay 5000.
        double score = outcomes.Where((h, i) => !float.IsNaN(h) && i != 3 && i != 4).Sum(Green) + 5000;
        // Sections perfected is 8: the five move stages passed plus three combinations. Attempts
        // is 13: six move stages plus one retry and three more tries at stage 4 make 10, and the
        // three combination attempts add 3. Calories are 27 hits × 0.075.
        Assert.Equal(new[] { "You Have Completed: Basic Training", "8", "13", "2/2", ((int)score).ToString("N0"), (27 * 0.075f).ToString("F0") },
            new[] { "MatchReportHeader", "SectionsPerfected/Value", "StageAttempts/Value", "MedalsAchieved/Value", "Score/Value", "CaloriesBurned/Value" }.Select(l => MatchTests.Text(report, l)));
        string timePlayed = MatchTests.Text(report, "TimePlayed/Value");
        // The completion flag is still false while the report is up; it is set once the main menu
        // button is pressed.
        Assert.False(ActiveProfile.HasCompletedTutorial);

        GUIHelper.FindWidgetByName<UISelectableBox>(report.transform, "MainMenuButton").Pressed();
        RunFrames(1);
        Assert.Equal("Main_Menu_Scene", loadedLevels.Last());
        SetStatic(typeof(Singleton<ProfileManager>), "instance", null);
        ProfileTutorial stats = ActiveProfile.Tutorial;
        Assert.Equal(new double[] { 8, 2, 2, 2, 1, 27, 2 }, new double[] { stats.BestSegmentsCompleted, stats.BestMedalsEarned, stats.TotalMedalsEarned, stats.BestCalories, stats.TotalTimesCompleted, stats.TotalPerfectBeats, stats.TotalCalories });
        TimeSpan time = TimeSpan.FromSeconds((int)stats.TotalTimeSeconds);
        // The report shows TotalTimeSeconds as whole seconds in "Xm Ys" form; TimeSpan.Minutes
        // leaves whole hours out.
        Assert.Equal(string.Format("{0}m {1}s", time.Minutes, time.Seconds), timePlayed);
        Assert.Equal(27 * 0.075f, ActiveProfile.Sessions.Single().CaloriesBurnt, 3);
        Assert.Equal(stats.TotalTimeSeconds, ActiveProfile.Sessions.Single().DurationSeconds, 3);
        Assert.True(ActiveProfile.HasCompletedTutorial);
        // ACH58 and ACH56 hold one badge each.
        Assert.Equal(new[] { 1, 1 }, new[] { "ACH58", "ACH56" }.Select(id => ActiveProfile.GetAchievementByID(id).Badges));
    }

    [Theory]
    [InlineData(0, 0.075f)]
    [InlineData(1, 0.125f)]
    [InlineData(2, 0.175f)]
    [InlineData(3, 0.225f)]
    public void EachRingHitBurnsTheCaloriesSetForTheResistanceLevel(int level, float perPunch)
    {
        // The calories per punch rise by 0.05 for each level: 0.075, 0.125, 0.175, 0.225.
        ActiveProfile.Options.ResistanceLevel = level;
        StartTutorial();
        // Ring 1 is let pass, leaving two hits among the first three rings, so level 0 shows 2 ×
        // 0.075 = "0.150".
        Play(() => outcomes.Count == 3, beat => beat != 1);
        Play(() => false, beat => false, 3f);

        Assert.True(float.IsNaN(outcomes[1]));
        Assert.Equal((2 * perPunch).ToString("F3"), MatchTests.Text(hud, "CaloriesParent/Value"));
    }

    [Fact]
    public void OnlyTheFirstCombinationStagePassedInARoundEarnsAMedalSoTheTutorialGivesTwoAtMost()
    {
        scenes["Tutorial_Scene"] = () =>
        {
            GameObject root = TutorialScene();
            // Sets the handler's private progressTracker to 6 after the scene is built and before
            // any frame runs; the report then counts only three sections and three attempts.
            typeof(TutorialTrackHandler).GetField("progressTracker", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(tutorial, 6);
            return root;
        };
        StartTutorial();
        Play(() => outcomes.Count == 3, beat => true);
        Play(() => false, beat => false, 1f);
        // The first three rings, all hit, pass the first combination stage, which earns ACH58
        // straight away.
        Assert.True(achievements.GetAchievementEarned("ACH58"));

        Play(() => report != null, beat => true);
        RunFrames(2);

        // Every combination stage is passed, yet medals stop at 2/2 and each badge is given only
        // once.
        Assert.Equal(new[] { "3", "3", "2/2" }, new[] { "SectionsPerfected/Value", "StageAttempts/Value", "MedalsAchieved/Value" }.Select(l => MatchTests.Text(report, l)));
        Assert.Equal(new[] { 1, 1 }, new[] { "ACH58", "ACH56" }.Select(id => ActiveProfile.GetAchievementByID(id).Badges));
    }

    [Fact]
    public void UntrackedTheIntroWaitsInPausePPausesAStageResumeRewindsItsRingsAndQuitKeepsOnlyTheSession()
    {
        // Without StartTutorial's guard frame the player is untracked, so the pause scene loads
        // along with the tutorial.
        GameObjectSingleton<MenuManager>.Instance.ChangeToGameplayScene(false);
        RunFrames(2);
        Assert.Equal(new[] { "Tutorial_Scene", "Pause_Scene" }, loadedLevels);
        Transform intro = GameObject.Find("IntroTextParent").transform;
        GameplayManager game = GameSceneSingleton<GameplayManager>.Instance;

        GUIHelper.FindWidgetByName<UISelectableBox>(pause.transform, "ReturnToMatchBox").Pressed();
        Play(() => game.DeltaTime > 0f, beat => false, 15f);
        // Even with gameplay time running again, the intro text has not moved from 800.
        Assert.Equal(800f, intro.localPosition.y);
        Play(() => MatchTests.Text(hud, "ComboParent/Value") == "0/3", beat => false);
        Play(() => outcomes.Count == 1, beat => true);

        Input.Press(KeyCode.P);
        Step(guard, Frame);
        Input.Release(KeyCode.P);
        // The ring with the earliest TimeStamp is the one in play.
        GameBeat ring = ((GameBeat[])Object.FindObjectsOfType(typeof(GameBeat))).OrderBy(b => b.TimeStamp).First();
        float pausedAt = ring.CurPosition.y;
        Play(() => false, beat => false, 2f);
        // While paused, rings hold still and gameplay time stays at 0.
        Assert.Equal(pausedAt, ring.CurPosition.y);
        Assert.Equal(0f, game.DeltaTime);
        GUIHelper.FindWidgetByName<UISelectableBox>(pause.transform, "ReturnToMatchBox").Pressed();
        Play(() => game.DeltaTime > 0f, beat => false, 15f);
        // Two seconds back up, less the frame it paused in and the one it resumed in.
        Assert.Equal(pausedAt + 0.9f * (2f - Frame - Time.deltaTime), ring.CurPosition.y, 3);
        // Two more hits complete the stage, giving 3/3.
        Play(() => outcomes.Count == 3, beat => true);
        Play(() => false, beat => false, 1f);
        Assert.Equal("3/3", MatchTests.Text(hud, "ComboParent/Value"));

        // The test waits for the next stage's counter to reset to 0/3 before pausing again.
        Play(() => MatchTests.Text(hud, "ComboParent/Value") == "0/3", beat => false);
        Input.Press(KeyCode.P);
        Step(guard, Frame);
        Input.Release(KeyCode.P);
        Play(() => false, beat => false, 1f);
        GUIHelper.FindWidgetByName<UISelectableBox>(pause.transform, "QuitRoundBox").Pressed();
        RunFrames(2);
        Assert.Equal("Main_Menu_Scene", loadedLevels.Last());
        SetStatic(typeof(Singleton<ProfileManager>), "instance", null);
        // Quitting partway still sets the completion flag but adds no completed run; only the
        // session is kept, with the calories of three hits.
        Assert.True(ActiveProfile.HasCompletedTutorial);
        Assert.Equal(0, ActiveProfile.Tutorial.TotalTimesCompleted);
        Assert.Equal(3 * 0.075f, ActiveProfile.Sessions.Single().CaloriesBurnt, 3);
    }

    [Fact]
    public void APauseJustAfterTheIntroHolds()
    {
        StartTutorial();
        Play(() => tutorial.gameState == TutorialTrackHandler.GameplayStates.Playing, beat => false);
        // One untracked frame after the playing state begins is enough to pause.
        Step(Skeleton(TrackingState.NotTracked, 2f), Frame);
        Play(() => false, beat => false, 2f);

        Assert.Equal("Pause_Scene", loadedLevels.Last());
        Assert.Equal(TutorialTrackHandler.GameplayStates.Pause, tutorial.gameState);
    }

    [Fact]
    public void TheMessageBagGivesEachItemOnceARoundInAnyOrder()
    {
        int[][] rounds = Enumerable.Range(0, 40).Select(r =>
        {
            // A bag sized 2 holding two items of weight 1 gives out each item once per round.
            ShuffleBag bag = new ShuffleBag(2);
            bag.Add(0, 1);
            bag.Add(1, 1);
            return new[] { bag.Next(), bag.Next() };
        }).ToArray();

        Assert.All(rounds, round => Assert.Equal(new[] { 0, 1 }, round.OrderBy(i => i)));
        // This fails only if all 40 bags start with the same item.
        Assert.Equal(2, rounds.Select(round => round[0]).Distinct().Count());
    }

    [Fact]
    public void OnceTheTutorialIsDoneItsReportLeadsToWorkoutSelectOrPlaysItAgain()
    {
        ActiveProfile.HasCompletedTutorial = true;
        // The report scene is built directly instead of loaded, then the builder table is emptied
        // before any button is pressed.
        scenes["Aftermatch_Report_Scene_Tutorial"]();
        scenes.Clear();
        RunFrames(1);

        foreach (string button in new[] { "MainMenuButton", "ReplayTrackButton" })
        {
            GUIHelper.FindWidgetByName<UISelectableBox>(report.transform, button).Pressed();
        }
        RunFrames(1);
        // With the tutorial done, Main Menu leads to workout select behind the menu background,
        // and Replay loads the tutorial scene again.
        Assert.Equal(new[] { "MenuBackground_MSG_Scene", "Workout_Select_Scene", "Tutorial_Scene" }, loadedLevels);
    }
}
