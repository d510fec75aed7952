/*
 * Drives motion recognition with synthetic skeletons. Pose builds a tracked skeleton from a guard
 * pose with chosen joints moved. Rig wires a tracking manager, a joint provider and a
 * DynamicRecognitionManager and sets the wanted beat. Feed pushes each skeleton through Generator,
 * steps one engine frame and records hits and calorie frames in fields the tests assert. Other
 * tests exercise FragmentSequence with a scripted fragment, touch taps and swipes on the mobile
 * manager, and the stage checks of the SDK swipe-left fragments.
 */
extern alias Sdk;
using System.Collections.Generic;
using System.Linq;
using BeatPlacer.Data;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using DalteTor.Net.ExtremeMotion.DynamicRecognition;
using DalteTor.Net.ExtremeMotion.Interop.Types;
using UnityEngine;
using Xunit;
using SdkGestures = Sdk::DalteTor.Net.ExtremeMotion.DynamicRecognition.Gestures;
using SdkState = Sdk::DalteTor.Net.ExtremeMotion.DynamicRecognition.FragmentRecognitionState;

public class RecognitionTests : EngineTest
{
    // W,H (0..1, y down) of Head, ShoulderCenter, ShoulderLeft, ShoulderRight, HipCenter,
    // ElbowLeft, ElbowRight, HandLeft, HandRight: the guard pose, fists up.
    private static readonly float[] Guard = { .50f, .20f, .50f, .32f, .42f, .33f, .58f, .33f, .50f, .65f, .40f, .48f, .60f, .48f, .45f, .30f, .55f, .30f };
    /// <summary>
    /// These indices follow the joint order of Guard and of the joints array in Pose, which doubles
    /// them to find each pair.
    /// </summary>
    internal const int HD = 0, SC = 1, LS = 2, RS = 3, HC = 4, LE = 5, RE = 6, LH = 7, RH = 8;

    private DynamicRecognitionManager drm;
    /// <summary>
    /// Gesture IDs in the order they were hit, appended by Feed and compared whole by the tests.
    /// </summary>
    private readonly List<string> hits = new List<string>();
    private int calorieFrames;

    /// <summary>
    /// The guard pose with the given joints moved: (joint, w, h) triples; every joint tracked.
    /// </summary>
    internal static Skeleton Pose(params float[] changes)
    {
        // Cloning keeps Guard unchanged, since the static frame arrays below are also built with
        // Pose. Changes are read in triples: Pose(RH, .62f, .36f) writes p[16] = .62 and p[17] =
        // .36.
        float[] p = (float[])Guard.Clone();
        for (int i = 0; i < changes.Length; i += 3)
        {
            p[(int)changes[i] * 2] = changes[i + 1];
            p[(int)changes[i] * 2 + 1] = changes[i + 2];
        }
        Skeleton skeleton = new Skeleton { TrackingState = TrackingState.Tracked };
        JointCollection j = skeleton.Joints;
        Joint[] joints = { j.Head, j.ShoulderCenter, j.ShoulderLeft, j.ShoulderRight, j.HipCenter, j.ElbowLeft, j.ElbowRight, j.HandLeft, j.HandRight };
        for (int i = 0; i < joints.Length; i++)
        {
            joints[i].skeletonPoint.W = p[i * 2];
            joints[i].skeletonPoint.H = p[i * 2 + 1];
            joints[i].jointTrackingState = JointTrackingState.Tracked;
        }
        return skeleton;
    }

    // The right jab: from the guard, the right fist goes out level with its elbow at shoulder height.
    internal static readonly Skeleton[] RightJab = Enumerable.Repeat(Pose(), 3).Concat(Enumerable.Repeat(Pose(RH, .62f, .36f, RE, .61f, .38f), 6)).Concat(Enumerable.Repeat(Pose(), 3)).ToArray();
    // The right hook across: elbow out for 0.1 s, then the fist swings left of the head at elbow height.
    private static readonly Skeleton[] RightHook = Enumerable.Repeat(Pose(), 8).Concat(Enumerable.Repeat(Pose(RH, .45f, .45f, RE, .60f, .45f), 6)).ToArray();

    private void Feed(IEnumerable<Skeleton> frames)
    {
        foreach (Skeleton skeleton in frames)
        {
            // The order matters: the skeleton goes in, one frame runs, and only then are IsHit and
            // IsCalorie read for that frame.
            Generator.Instance.Feed(skeleton);
            Engine.Step(Frame);
            if (drm.IsHit)
            {
                hits.Add(drm.GestureIDHitLast);
            }
            calorieFrames += drm.IsCalorie ? 1 : 0;
        }
    }

    /// <summary>
    /// The camera started, a provider and a recognition manager on it; a first tracked frame, then
    /// the wanted beat set, as gameplay sets each beat's gestures while tracking.
    /// </summary>
    private T Rig<T>(BeatAction? wanted, params System.Type[] more) where T : SkeletonJointProvider
    {
        new GameObject("TrackingManager").AddComponent<TrackingManager>();
        GameObject root = new GameObject("Recognition");
        // The root stays inactive while components are added, so jointProvider is assigned before
        // the manager and the extra components wake.
        root.SetActive(false);
        T provider = Child(root, "Joints", typeof(T)).GetComponent<T>();
        drm = root.AddComponent<DynamicRecognitionManager>();
        drm.jointProvider = provider;
        foreach (System.Type type in more)
        {
            root.AddComponent(type);
        }
        root.SetActive(true);
        // One frame runs before any skeleton, and one guard frame starts tracking before the
        // wanted beat is set.
        RunFrames(1);
        Feed(new[] { Pose() });
        if (wanted != null)
        {
            drm.SetSingleGestureWeWant(wanted.Value);
        }
        return provider;
    }

    /// <summary>
    /// Repeats the frames until the next hit; the seconds it took.
    /// </summary>
    private float SecondsToNextHit(Skeleton[] frames)
    {
        // Feeds one frame at a time and rotates the array so the motion wraps, for example [a,b,c]
        // becomes [b,c,a]. Game time is capped at 2 s, so a hit that never comes returns about 2.
        int count = hits.Count;
        float start = Time.time;
        while (hits.Count == count && Time.time - start < 2f)
        {
            Feed(frames.Take(1));
            frames = frames.Skip(1).Concat(frames.Take(1)).ToArray();
        }
        return Time.time - start;
    }

    [Fact]
    public void CameraFramesMakeAJabHitThatBurnsCaloriesAndTheRaisedForearmsPause()
    {
        CameraTrackingJointsProvider provider = Rig<CameraTrackingJointsProvider>(BeatAction.RightJab);

        Feed(RightJab);
        Assert.Equal(new[] { "RIGHT_JAB" }, hits);
        // Each jab counts as exactly one calorie frame.
        Assert.Equal(1, calorieFrames);
        Assert.Equal(new Vector2(.55f, .30f), provider.RightHand.Position2D);
        // The same punch again, after the quarter-second calorie cooldown, burns calories again.
        Feed(Enumerable.Repeat(Pose(), 15));
        Feed(RightJab);
        Assert.Equal(new[] { "RIGHT_JAB", "RIGHT_JAB" }, hits);
        Assert.Equal(2, calorieFrames);

        // Both elbows are at shoulder height and both hands are above the head (h .10, with y
        // pointing down). Fifty-five frames are not enough, 65 are, and one jab frame clears the
        // pause.
        Skeleton pause = Pose(LE, .40f, .34f, LH, .40f, .10f, RE, .60f, .34f, RH, .60f, .10f);
        Feed(Enumerable.Repeat(pause, 55));
        Assert.False(drm.isPause);
        Feed(Enumerable.Repeat(pause, 10));
        Assert.True(drm.isPause);
        Feed(RightJab.Take(1));
        Assert.False(drm.isPause);
    }

    [Fact]
    public void TheLeftArmHeldLevelOnAMenuRaisesTheBackGesture()
    {
        CameraToScreenManager provider = Rig<CameraToScreenManager>(null, typeof(MenuGestureChecker));
        int backs = 0;
        drm.GetComponent<MenuGestureChecker>().MenuBackGesture += sender => backs++;
        // The left elbow and hand are held out level with the left shoulder height (.33) at w .30
        // and .20.
        Skeleton back = Pose(LE, .30f, .33f, LH, .20f, .33f);

        // Not within the first 2 s of tracking.
        Feed(Enumerable.Repeat(back, 100));
        Assert.Equal(0, backs);
        Feed(Enumerable.Repeat(Pose(), 30));
        Feed(Enumerable.Repeat(back, 25));

        Assert.Equal(1, backs);
        // The provider reports the last fed frame's left hand.
        Assert.Equal(new Vector2(.20f, .33f), provider.LeftHand.Position2D);
        Assert.True(provider.Tracking);
    }

    [Fact]
    public void ADestroyedJointProviderTakesNoMoreCameraFrames()
    {
        new GameObject("TrackingManager").AddComponent<TrackingManager>();
        SkeletonJointProvider[] providers =
        {
            new GameObject("Joints", typeof(CameraTrackingJointsProvider)).GetComponent<SkeletonJointProvider>(),
            new GameObject("HandTracking", typeof(CameraToScreenManager)).GetComponent<SkeletonJointProvider>(),
        };
        RunFrames(1);
        // Each provider sees one guard frame before being destroyed.
        Generator.Instance.Feed(Pose());
        foreach (SkeletonJointProvider provider in providers)
        {
            Object.Destroy(provider.gameObject);
        }
        RunFrames(1);

        // RightJab[5] lies inside the fist-out run (indices 3 to 8), so a provider still listening
        // would report .62, .36 instead of the guard .55, .30.
        Generator.Instance.Feed(RightJab[5]);
        Assert.All(providers, provider => Assert.Equal(new Vector2(.55f, .30f), provider.RightHand.Position2D));
    }

    [Fact]
    public void AJabBeatAlsoScoresTheSameSideHookAndThatHookStopsRecognitionForAFifthOfASecond()
    {
        Rig<CameraTrackingJointsProvider>(BeatAction.RightJab);

        // The hook is hit even though the wanted beat is the jab.
        Feed(RightHook);
        Assert.Equal(new[] { "RIGHT_HOOK_ACROSS" }, hits);
        // The first wait includes the hook's lockout and must exceed 0.2 s; the second, measured
        // from a plain jab hit, must stay under it.
        Assert.True(SecondsToNextHit(RightJab) > 0.2f);
        Assert.Equal("RIGHT_JAB", hits[1]);
        Assert.True(SecondsToNextHit(RightJab) < 0.2f);
    }

    [Fact]
    public void ADodgeScoresOnlyWhenTheHeadRisesPastTheShoulderOnItsSide()
    {
        Rig<CameraTrackingJointsProvider>(BeatAction.RightDodge);
        Feed(Enumerable.Repeat(Pose(), 40));
        Assert.Empty(hits);
        // The head moves to w .60, past the right shoulder at .58, and rises from .20 to .18; the
        // hands move with it.
        Feed(Enumerable.Repeat(Pose(HD, .60f, .18f, LH, .54f, .28f, RH, .64f, .28f), 10));
        Assert.Equal(new[] { "RIGHT_DODGE" }, hits);

        drm.SetSingleGestureWeWant(BeatAction.LeftDodge);
        Feed(Enumerable.Repeat(Pose(), 10));
        // Past the left shoulder with the head dropping is no dodge; rising, it is.
        Feed(Enumerable.Repeat(Pose(HD, .40f, .22f, LH, .36f, .32f, RH, .46f, .32f), 10));
        // Still only the earlier RIGHT_DODGE: at h .22 the head is lower than the guard's .20.
        Assert.Single(hits);
        Feed(Enumerable.Repeat(Pose(HD, .40f, .18f, LH, .36f, .28f, RH, .46f, .28f), 10));
        Assert.Equal(new[] { "RIGHT_DODGE", "LEFT_DODGE" }, hits);
    }

    [Fact]
    public void ADodgeThatRanOutOfTimeIsTriedAgainFromWhereThePlayerNowStands()
    {
        Rig<CameraTrackingJointsProvider>(BeatAction.LeftDodge);
        Feed(Enumerable.Repeat(Pose(), 10));
        // A step to the right while the dodge waits out its 60 frames, then a dodge from there.
        Feed(Enumerable.Repeat(Pose(HD, .60f, .20f, SC, .60f, .32f, LS, .52f, .33f, RS, .68f, .33f, HC, .60f, .65f, LE, .50f, .48f, RE, .70f, .48f, LH, .55f, .30f, RH, .65f, .30f), 70));
        Assert.Empty(hits);
        // The head goes to .50, which is past the shifted left shoulder at .52 but not past the
        // guard's left shoulder at .42, so the hit shows the dodge is measured from the new
        // stance.
        Feed(Enumerable.Repeat(Pose(HD, .50f, .18f, SC, .60f, .32f, LS, .52f, .33f, RS, .68f, .33f, HC, .60f, .65f, LE, .50f, .48f, RE, .70f, .48f, LH, .46f, .28f, RH, .56f, .28f), 10));
        Assert.Equal(new[] { "LEFT_DODGE" }, hits);
    }

    /// <summary>
    /// Returns its queued states in order and Halted once the queue is empty; Calls counts
    /// evaluations so the test can see when the sequence goes back to the first fragment.
    /// </summary>
    private class Scripted : IRecognitionFragment
    {
        private readonly Queue<FragmentRecognitionState> states;
        public int Calls;

        public Scripted(IEnumerable<FragmentRecognitionState> states)
        {
            this.states = new Queue<FragmentRecognitionState>(states);
        }

        public FragmentRecognitionState Evaluate(SkeletonJointProvider jointProvider)
        {
            Calls++;
            return states.Count > 0 ? states.Dequeue() : FragmentRecognitionState.Halted;
        }
    }

    [Fact]
    public void ASequenceStartsOverOnAFailAndGivesUpAfterSixtyHaltedFrames()
    {
        Scripted first = new Scripted(Enumerable.Repeat(FragmentRecognitionState.Completed, 3));
        Scripted second = new Scripted(new[] { FragmentRecognitionState.Failed }
            .Concat(Enumerable.Repeat(FragmentRecognitionState.Halted, 61)).Concat(new[] { FragmentRecognitionState.Completed }));
        FragmentSequence sequence = new FragmentSequence("TEST", new IRecognitionFragment[] { first, second });

        // All three calls return false, so the || chain never short-circuits and all three run;
        // the first fragment is evaluated twice in them.
        Assert.False(sequence.IsHit(null) || sequence.IsHit(null) || sequence.IsHit(null));
        Assert.Equal(2, first.Calls);
        // For the 61 calls that follow, the first fragment is not evaluated again.
        for (int i = 0; i < 61; i++)
        {
            Assert.False(sequence.IsHit(null));
        }
        Assert.Equal(2, first.Calls);
        // One more miss, then a hit with the first fragment evaluated a third time, showing the
        // sequence started over from the first fragment.
        Assert.False(sequence.IsHit(null));
        Assert.True(sequence.IsHit(null));
        Assert.Equal(3, first.Calls);
    }

    private static void Finger(TouchPhase phase, float x, float y, float dy = 0f)
    {
        // Every call replaces the touches with a single touch of id 3 and steps one frame.
        Input.touches = new[] { new Touch { fingerId = 3, phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(0f, dy) } };
        Engine.Step(Frame);
    }

    [Fact]
    public void ATapIsAJabAndAnUpwardSwipeAnUppercutOnTheirSideOfTheScreen()
    {
        GameObject go = new GameObject("Touch", typeof(MobileRecognitionManager), typeof(InputTest));
        MobileRecognitionManager mobile = go.GetComponent<MobileRecognitionManager>();
        InputTest classifier = go.GetComponent<InputTest>();
        mobile.SetSingleGestureWeWant(BeatAction.RightJab);
        RunFrames(1);

        // A touch at x 1600 is read as the right side and one at x 300 as the left.
        Finger(TouchPhase.Began, 1600f, 500f);
        Assert.Equal(InputTest.InputResult.RightJab, classifier.GetInputResult());
        Finger(TouchPhase.Ended, 1600f, 500f);
        Assert.True(mobile.IsHit);

        mobile.SetSingleGestureWeWant(BeatAction.LeftUppercut);
        Finger(TouchPhase.Began, 300f, 300f);
        // Seven moves of 40 each take the finger from 300 to 580. The classifier reports the
        // uppercut before the finger lifts, but IsHit turns true only on Ended, after which the
        // result is None again.
        for (int i = 1; i <= 7; i++)
        {
            Finger(TouchPhase.Moved, 300f, 300f + 40f * i, 40f);
        }
        Assert.Equal(InputTest.InputResult.LeftUppercut, classifier.GetInputResult());
        Assert.False(mobile.IsHit);
        Finger(TouchPhase.Ended, 300f, 580f);
        Assert.True(mobile.IsHit);
        Assert.Equal(InputTest.InputResult.None, classifier.GetInputResult());
    }

    [Fact]
    public void TheSdkSwipeLeftStagesFollowTheRightHandAcrossTheBody()
    {
        // The SDK fragments read X and Y with y pointing up (head .6 above hip 0). With the right
        // hand at .8, out past the right shoulder (.2) at shoulder height, the first stage is
        // Correct.
        Skeleton s = new Skeleton { TrackingState = TrackingState.Tracked };
        s.Joints.Head.skeletonPoint = new SkeletonPoint { X = 0f, Y = 0.6f };
        s.Joints.ShoulderCenter.skeletonPoint = new SkeletonPoint { X = 0f, Y = 0.4f };
        s.Joints.ShoulderLeft.skeletonPoint = new SkeletonPoint { X = -0.2f, Y = 0.4f };
        s.Joints.ShoulderRight.skeletonPoint = new SkeletonPoint { X = 0.2f, Y = 0.4f };
        s.Joints.ElbowRight.skeletonPoint = new SkeletonPoint { X = 0.5f, Y = 0.4f };
        s.Joints.HipCenter.skeletonPoint = new SkeletonPoint { X = 0f, Y = 0f };
        s.Joints.HandRight.skeletonPoint = new SkeletonPoint { X = 0.8f, Y = 0.4f };
        Assert.Equal(SdkState.Correct, new SdkGestures.SwipeLeftFragment1().Evaluate(s));

        // With the hand at x 0 and y .3, stage two is Correct and stage three is still in
        // Progress. At x -.3, past the left shoulder (-.2), stage three is Correct; raised to .7,
        // above the head's .6, it is Incorrect.
        s.Joints.HandRight.skeletonPoint = new SkeletonPoint { X = 0f, Y = 0.3f };
        Assert.Equal(SdkState.Correct, new SdkGestures.SwipeLeftFragment2().Evaluate(s));
        SdkGestures.SwipeLeftFragment3 last = new SdkGestures.SwipeLeftFragment3();
        Assert.Equal(SdkState.Progress, last.Evaluate(s));
        s.Joints.HandRight.skeletonPoint = new SkeletonPoint { X = -0.3f, Y = 0.3f };
        Assert.Equal(SdkState.Correct, last.Evaluate(s));
        s.Joints.HandRight.skeletonPoint = new SkeletonPoint { X = -0.3f, Y = 0.7f };
        Assert.Equal(SdkState.Incorrect, last.Evaluate(s));
    }
}
