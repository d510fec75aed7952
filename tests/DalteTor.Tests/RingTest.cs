using System.Collections.Generic;
using System.Linq;
using DalteTor.Net.ExtremeMotion;
using DalteTor.Net.ExtremeMotion.Data;
using Gameplay;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What the match and tutorial tests share: the boot scene's camera and achievements, a player in
/// guard before the camera stand-in, and each ring as it is hit or missed.
/// </summary>
public abstract class RingTest : ScreenTest
{
    protected readonly AchievementManager achievements;
    protected readonly Skeleton guard = RecognitionTests.Pose();
    protected readonly HashSet<GameBeat> resolved = new HashSet<GameBeat>();
    /// <summary>
    /// Each ring as it is hit (the height it was hit at) or missed (NaN), in turn.
    /// </summary>
    protected readonly List<float> outcomes = new List<float>();

    protected RingTest()
    {
        // The boot scene's: the camera started, the achievements read.
        _ = GameObjectSingleton<TrackingManager>.Instance;
        guard.Proximity.SkeletonProximity = 2f;
        achievements = new GameObject("Achievements").AddComponent<AchievementManager>();
    }

    /// <summary>
    /// Feeds the pose, runs a frame and notes the rings it resolved.
    /// </summary>
    protected void FeedAndStep(Skeleton pose, float seconds)
    {
        Generator.Instance.Feed(pose);
        Engine.Step(seconds);
        foreach (GameBeat beat in ((GameBeat[])Object.FindObjectsOfType(typeof(GameBeat))))
        {
            if ((beat.FlagDeleteMe || beat.BeingThrownToGround) && resolved.Add(beat))
            {
                outcomes.Add(beat.BeingThrownToGround ? float.NaN : beat.CurPosition.y);
            }
        }
    }

    /// <summary>
    /// The earliest ring not yet hit or missed.
    /// </summary>
    protected GameBeat NextRing()
    {
        return ((GameBeat[])Object.FindObjectsOfType(typeof(GameBeat))).Where(b => !resolved.Contains(b)).OrderBy(b => b.TimeStamp).FirstOrDefault();
    }
}
