/*
 * Tests the gameplay-scene animations: the background fighter's punch timing, the camera that pans
 * round the ring, and the line blip's tween, each driven by stepping the engine with set deltas.
 */
using System.Linq;
using Gameplay;
using UnityEngine;
using Xunit;

public class GameplayEffectTests : EngineTest
{
    private static readonly string[] Punches = { "JabLeft", "JabRight", "HookLeft", "HookRight", "UpperCutLeft", "UpperCutRight" };

    [Fact]
    public void TheBackgroundFighterThrowsARandomPunchAfterASecondAndThenEveryFifthToWholeSecond()
    {
        GameObject fighter = new GameObject("Fighter", typeof(Animator), typeof(GameAnimationController));
        new GameObject("Background").AddComponent<BackgroundAnimationController>().characterAnimController = fighter.GetComponent<GameAnimationController>();
        Animator animator = fighter.GetComponent<Animator>();

        // Nothing is thrown in the first 0.9 s; at 1.0 s exactly one punch flag is set.
        Engine.Step(0.9f);
        Assert.DoesNotContain(Punches, p => animator.GetBool(p));
        Engine.Step(0.1f);
        Assert.Single(Punches, p => animator.GetBool(p));

        // 1200 steps of 0.05 s make one minute. Exactly one punch must be set on every step, and
        // all six punches must appear across them.
        string[] thrown = Enumerable.Range(0, 1200).Select(i => { Engine.Step(0.05f); return Punches.Single(p => animator.GetBool(p)); }).Distinct().ToArray();
        Assert.Equal(Punches.OrderBy(p => p), thrown.OrderBy(p => p));
        // Dodge flags are never set by the background fighter.
        Assert.False(animator.GetBool("DodgeLeft") || animator.GetBool("DodgeRight"));

        // An action with no move, such as Unknown, is ignored.
        string last = Punches.Single(p => animator.GetBool(p));
        fighter.GetComponent<GameAnimationController>().PlayAnimationForAction(BeatPlacer.Data.BeatAction.Unknown);
        Assert.Equal(last, Punches.Single(p => animator.GetBool(p)));
    }

    [Fact]
    public void TheGameplayCameraSweepsRoundTheRingOnItsTimerAndKeepsLookingAtIt()
    {
        Vector3 centre = new Vector3(0.1949f, -0.6f, -4.394f);
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = centre + new Vector3(0f, 0f, -2f);
        camera.AddComponent<CameraGameplayPan>();
        // This is the point at angle 1.6π on the 2-unit circle round the centre, at the centre's
        // height.
        Vector3 swept = centre + new Vector3(2f * Mathf.Cos(1.6f * Mathf.PI), 0f, 2f * Mathf.Sin(1.6f * Mathf.PI));

        for (int i = 0; i < 40; i++)
        {
            Engine.Step(0.5f);
        }
        // After 20 s in half-second steps the camera is still at its start, and it faces the
        // centre.
        Assert.Equal(centre + new Vector3(0f, 0f, -2f), camera.transform.position);
        Assert.Equal(Quaternion.LookRotation(centre - camera.transform.position), camera.transform.rotation);

        float closest = 10f;
        for (int i = 0; i < 100; i++)
        {
            Engine.Step(0.25f);
            closest = Mathf.Min(closest, (camera.transform.position - swept).magnitude);
        }
        // Within the next 25 s the sweep passes within 0.05 of that point.
        Assert.True(closest < 0.05f);
    }

    [Fact]
    public void TheLineBlipRunsToAndFroBetweenItsPointsScaledToTheScreen()
    {
        CommonLineBlip blip = new GameObject("Blip").AddComponent<CommonLineBlip>();
        blip.pathPoints = new[] { new Vector3(-50f, 1f, 0f), new Vector3(50f, 1f, 0f) };

        Engine.Step(0.001f);
        // Start's tween runs on: the same one issued again by the first Update is dropped.
        Assert.Equal(-49.95f, blip.transform.localPosition.x, 3);
        // Each half-second step moves 25 units, so the 100-unit run takes 2 s each way and turns
        // at 50.
        float[] xs = Enumerable.Range(0, 8).Select(i => { Engine.Step(0.5f); return blip.transform.localPosition.x; }).ToArray();
        Assert.Equal(new[] { -25f, 0f, 25f, 50f, 25f, 0f, -25f, -50f }, xs.Select(x => (float)System.Math.Round(x)));

        Screen.width = 1440;
        Engine.Step(0.001f);
        // The points scale with Screen.width: at 1440 the start at -50 becomes -37.5, three
        // quarters of it.
        Assert.Equal(-37.5f, blip.transform.localPosition.x, 2);
    }
}
