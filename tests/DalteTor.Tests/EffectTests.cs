/*
 * Checks the scene effects by stepping the engine with chosen time deltas and comparing positions,
 * angles, material floats and light intensity with values worked out by hand. ShaderMaterial makes
 * materials that hold only the float properties a script reads. LaserAngle turns the laser's
 * rotation into signed radians, so a sweep can be checked against limits on both sides. Some tests
 * also pause and resume the gameplay manager, or click and press keys through the input helpers,
 * to reach other branches of the scripts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EffectTests : EngineTest
{
    private static GameplayManager Manager
    {
        get { return GameSceneSingleton<GameplayManager>.Instance; }
    }

    /// <summary>
    /// The template is inactive, so FindObjectsOfType, which skips inactive objects, never counts
    /// it among the trail's marks.
    /// </summary>
    private static GameObject MarkerPrefab()
    {
        GameObject root = new GameObject("Marker", typeof(MeshRenderer));
        root.SetActive(false);
        return Engine.Prefab(root);
    }

    private static Material ShaderMaterial(params string[] floats)
    {
        // Setting each named float to 0 creates that property, which HasProperty and GetFloat then
        // find; any name left out is absent.
        Material material = new Material((Shader)null);
        foreach (string property in floats)
        {
            material.SetFloat(property, 0f);
        }
        return material;
    }

    private static float LaserAngle(GameObject laser)
    {
        float z = laser.transform.rotation.eulerAngles.z;
        // Euler angles come back between 0 and 360, so anything above 180 is shifted negative:
        // 354.27 degrees becomes -5.73, about -0.1 radians.
        return (z > 180f ? z - 360f : z) * Mathf.Deg2Rad;
    }

    private static void ClickAt(float guiX, float guiY)
    {
        // GUI coordinates count down from the top and mouse coordinates count up from the bottom,
        // so y is flipped.
        Input.mousePosition = new Vector3(guiX, Screen.height - guiY, 0f);
        PressKey(KeyCode.Mouse0);
    }

    [Fact]
    public void TheSpotlightCirclesItsOriginAtTheOriginsHeight()
    {
        SpotlightMovement spot = new GameObject("Spot").AddComponent<SpotlightMovement>();
        spot.origin = new Vector3(1f, 2f, 3f);
        spot.radius = 2f;
        spot.speed = 0.5f;

        for (int i = 0; i < 3; i++)
        {
            Engine.Step(1f);
            // With speed 0.5 the angle is half of Time.time. After the first one-second step that
            // gives (1 + 2cos 0.5, 2, 3 + 2sin 0.5), and the height stays at the origin's 2.
            Vector3 expected = new Vector3(1f + 2f * Mathf.Cos(Time.time * 0.5f), 2f, 3f + 2f * Mathf.Sin(Time.time * 0.5f));
            Assert.Equal(expected, spot.transform.position);
        }
    }

    [Fact]
    public void PausingTheGameFreezesTheEffectsAndResumingRestartsThem()
    {
        GameplayManager manager = Manager;
        SpotlightMovement spot = new GameObject("Spot").AddComponent<SpotlightMovement>();
        GameObject laser = new GameObject("Laser", typeof(LAZORSCRIPT));
        GameObject equaliser = new GameObject("Speaker", typeof(MeshRenderer), typeof(AudioSource));
        // The material is given only _Equlizer_1, yet _Equlizer_2 is read and compared below.
        equaliser.renderer.material = ShaderMaterial("_Equlizer_1");
        Material columns = equaliser.renderer.material;
        equaliser.AddComponent<EqualiserScript>().musicPlaying = equaliser.audio;
        GameObject smoke = new GameObject("Smoke", typeof(ParticleSystem), typeof(ParticleEmitter), typeof(ParticleSystemPause));
        ParticleSystem sparks = Child(smoke, "Sparks", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        GameObject sheet = new GameObject("Sheet", typeof(NcUvAnimation), typeof(ParticleAnimSystemPause));
        RunFrames(3);

        manager.PauseGame();
        Vector3 spotAt = spot.transform.position;
        float laserAt = LaserAngle(laser);
        float columnAt = columns.GetFloat("_Equlizer_2");
        // Twenty frames pass while paused, and every effect must hold its state across them.
        RunFrames(20);

        Assert.Equal(spotAt, spot.transform.position);
        Assert.Equal(laserAt, LaserAngle(laser));
        Assert.Equal(columnAt, columns.GetFloat("_Equlizer_2"));
        Assert.True(smoke.GetComponent<ParticleSystem>().isPaused && sparks.isPaused);
        Assert.False(smoke.GetComponent<ParticleEmitter>().enabled);
        Assert.False(sheet.GetComponent<NcUvAnimation>().enabled);

        manager.ResumeGame();
        RunFrames(1);

        // The spotlight kept its default origin, radius and speed, so on resuming it sits at (cos
        // t, 0, sin t) for the current Time.time, not where it froze.
        Assert.Equal(new Vector3(Mathf.Cos(Time.time), 0f, Mathf.Sin(Time.time)), spot.transform.position);
        Assert.NotEqual(laserAt, LaserAngle(laser));
        Assert.NotEqual(columnAt, columns.GetFloat("_Equlizer_2"));
        Assert.True(smoke.GetComponent<ParticleSystem>().isPlaying && sparks.isPlaying);
        Assert.True(smoke.GetComponent<ParticleEmitter>().enabled);
        Assert.True(sheet.GetComponent<NcUvAnimation>().enabled);
    }

    [Fact]
    public void TheEqualiserLiftsOneColumnEveryFifthOfASecondAndLetsTheOthersSink()
    {
        GameObject speaker = new GameObject("Speaker", typeof(MeshRenderer), typeof(AudioSource));
        // Only the second material has the equaliser floats; the last assertion checks that the
        // script leaves the first material alone.
        speaker.renderer.materials = new[] { ShaderMaterial("_Color"), ShaderMaterial("_Equlizer_1") };
        speaker.AddComponent<EqualiserScript>().musicPlaying = speaker.audio;
        Material columns = speaker.renderer.materials[1];
        Func<float[]> values = () => new[] { columns.GetFloat("_Equlizer_1"), columns.GetFloat("_Equlizer_2"), columns.GetFloat("_Equlizer_3") };

        Engine.Step(0.1f);
        // At 0.1 s the first column is lifted to 0.6, while the others, which started at 0,
        // already sink below zero.
        Assert.Equal(new[] { 0.6f, -0.005f, -0.01f }, values(), new FloatEquality());
        Engine.Step(0.1f);
        // At 0.2 s the second column is lifted to 0.4, and the first has sunk to 0.595.
        Assert.Equal(new[] { 0.595f, 0.4f, -0.02f }, values(), new FloatEquality());
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        // At 0.4 s the third column is lifted to 0.5.
        Assert.Equal(new[] { 0.58f, 0.395f, 0.5f }, values(), new FloatEquality());
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        // At 0.6 s the turn comes back round to the first column, at 0.6 again.
        Assert.Equal(new[] { 0.6f, 0.385f, 0.49f }, values(), new FloatEquality());
        Assert.False(speaker.renderer.materials[0].HasProperty("_Equlizer_1"));
    }

    [Fact]
    public void TheDiscoFloorLightsPulseBetweenTheirOwnLimits()
    {
        // A fixed seed makes the randomly chosen values the same on every run.
        UnityEngine.Random.seed = 7;
        DiscoFloorHandler floor = new GameObject("Floor").AddComponent<DiscoFloorHandler>();
        floor.discoFloor1 = ShaderMaterial();
        floor.discoFloor2 = ShaderMaterial();
        Dictionary<string, List<float>> seen = new Dictionary<string, List<float>>();

        for (int frame = 0; frame < 300; frame++)
        {
            Engine.Step(1f);
            foreach (Material material in new[] { floor.discoFloor1, floor.discoFloor2 })
            {
                for (int i = 1; i <= 4; i++)
                {
                    // The material's hash code keeps the two floors' lights apart: two materials
                    // times four lights gives 8 keys.
                    string key = material.GetHashCode() + "_Light_" + i;
                    if (!seen.ContainsKey(key))
                    {
                        seen[key] = new List<float>();
                    }
                    seen[key].Add(material.GetFloat("_Light_" + i));
                }
            }
        }

        Assert.Equal(8, seen.Count);
        foreach (List<float> light in seen.Values)
        {
            float top = light.Max();
            float bottom = light.Min();
            Assert.InRange(top, 1f, 1.5f);
            Assert.InRange(bottom, 0.2f, 0.7f);
            int peak = light.IndexOf(top);
            int trough = light.IndexOf(bottom);
            // The peak must come before the lowest value, and the sample after that lowest value
            // must be higher again.
            Assert.True(peak < trough && light[trough + 1] > bottom, "climbs first, then falls to its minimum and climbs again");
            // The first one-second step moves each light by 0.01, to three decimals.
            Assert.Equal(0.01f, Math.Abs(light[1] - light[0]), 3);
        }
    }

    [Fact]
    public void TheLaserSweepsToEachLimitAndTurnsBack()
    {
        GameplayManager manager = Manager;
        GameObject laser = new GameObject("Laser", typeof(LAZORSCRIPT));
        LAZORSCRIPT sweep = laser.GetComponent<LAZORSCRIPT>();
        // With speed 1 and 0.1 s steps, the first sample is 0.1 rad. The limits are about ±1 rad,
        // with room for one step's overshoot, hence 1.1.
        sweep.speed = 1f;
        List<float> angles = new List<float>();

        for (int i = 0; i < 60; i++)
        {
            Engine.Step(0.1f);
            angles.Add(LaserAngle(laser));
        }

        Assert.Equal(0.1f, angles[0], 3);
        Assert.InRange(angles.Max(), 1f, 1.1001f);
        Assert.InRange(angles.Min(), -1.1001f, -0.9f);
        // The highest of the first 20 samples is the first turn, so the sample after it must be
        // lower.
        int firstTurn = angles.IndexOf(angles.Take(20).Max());
        Assert.True(angles[firstTurn + 1] < angles[firstTurn]);
    }

    [Fact]
    public void TheAspectScalePicksTheNarrowScaleBelowOnePointFour()
    {
        AspectRatioScale scale = new GameObject("Panel").AddComponent<AspectRatioScale>();
        scale.wideAspectScale = 2f;
        scale.narrowAspectScale = 0.5f;
        scale.transform.localScale = new Vector3(1f, 3f, 4f);

        // The screen at the start is wide enough for the wide scale, which goes into x while y and
        // z keep their values.
        RunFrames(1);
        Assert.Equal(new Vector3(2f, 3f, 4f), scale.transform.localScale);

        // 1024/768 is about 1.33, below 1.4, so the narrow scale is used.
        Screen.width = 1024;
        Screen.height = 768;
        RunFrames(1);
        Assert.Equal(new Vector3(0.5f, 3f, 4f), scale.transform.localScale);
    }

    [Fact]
    public void ThePositionTrailMarksEachMoveAndRClearsIt()
    {
        ObjectPositionRender trail = new GameObject("Hand").AddComponent<ObjectPositionRender>();
        trail.prefabObj = MarkerPrefab();
        // No mark is made before the object first moves.
        RunFrames(1);
        Assert.Empty(((MeshRenderer[])Object.FindObjectsOfType(typeof(MeshRenderer))));

        trail.transform.position = new Vector3(1f, 2f, 0f);
        // Held for two frames, (1, 2, 0) still gets a single mark.
        RunFrames(2);
        trail.transform.position = new Vector3(2f, 2f, 0f);
        RunFrames(1);

        MeshRenderer[] marks = ((MeshRenderer[])Object.FindObjectsOfType(typeof(MeshRenderer)));
        Assert.Equal(new[] { new Vector3(1f, 2f, 0f), new Vector3(2f, 2f, 0f) }, marks.Select(m => m.transform.position));
        // Every mark is on layer 8 and yellow.
        Assert.All(marks, m => Assert.True(m.gameObject.layer == 8 && m.material.color == Color.yellow));

        // Pressing R removes all the marks.
        PressKey(KeyCode.R);
        RunFrames(1);
        Assert.Empty(((MeshRenderer[])Object.FindObjectsOfType(typeof(MeshRenderer))));
    }

    [Fact]
    public void TheRecyclerReusesFreedCopiesAndGrowsWhenNoneIsFree()
    {
        GameObject prefab = MarkerPrefab();
        // The pool starts with two inactive copies; a third request finds none free and adds a
        // copy.
        ObjectRecycler pool = new ObjectRecycler(prefab, 2);
        List<GameObject> copies = pool.getObjectList();
        Assert.True(copies.Count == 2 && copies.All(c => !c.activeSelf));

        GameObject first = pool.nextObject();
        GameObject second = pool.nextObject();
        GameObject grown = pool.nextObject();
        Assert.Equal(new[] { first, second, grown }, pool.getObjectList());
        Assert.True(grown.activeSelf);

        // freeObject is static and takes the copy itself. The freed copy is the next one handed
        // out, and the pool does not grow.
        ObjectRecycler.freeObject(second);
        Assert.Same(second, pool.nextObject());
        Assert.Equal(3, pool.getObjectList().Count);

        pool.freeAllObjects();
        Assert.All(copies, c => Assert.False(c.activeSelf));
        pool.destroyAllObjects();
        RunFrames(1);
        // Destroyed Unity objects compare equal to null only after the frame, which is why a frame
        // is run first.
        Assert.All(copies, c => Assert.True(c == null));
    }

    [Fact]
    public void TheLightPulsesOnceEachDuration()
    {
        GameObject lamp = new GameObject("Lamp", typeof(Light), typeof(example));
        lamp.GetComponent<example>().duration = 2f;
        Light light = lamp.GetComponent<Light>();

        // With duration 2 the intensity reads 0.5 at 0.5 s, 0 at 1 s and 1 at 2 s.
        Engine.Step(0.5f);
        Assert.Equal(0.5f, light.intensity, 4);
        Engine.Step(0.5f);
        Assert.Equal(0f, light.intensity, 4);
        Engine.Step(1f);
        Assert.Equal(1f, light.intensity, 4);
    }

    [Fact]
    public void TheLightningToolbarDrawsTheArcChosenOnIt()
    {
        Material[] arcs = new Material[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject arc = new GameObject("Arc", typeof(MeshRenderer), typeof(LightningSettings));
            arcs[i] = arc.renderer.material;
        }
        new GameObject("Lightning").AddComponent<LightningManager>();
        RunFrames(1);

        // Both clicks are offsets from 270 pixels left of the right edge. After them, only the
        // second arc's minimum brightness is 0.75.
        ClickAt(Screen.width - 270 + 200, 15);
        ClickAt(Screen.width - 270 + 195, 45);

        Assert.Equal(0.75f, arcs[1].GetFloat("_Brightness_Min"), 4);
        Assert.Equal(0f, arcs[0].GetFloat("_Brightness_Min"));
    }

    [Fact]
    public void TheFrameRateIsTheFramesOverTheWholeInterval()
    {
        // The first call returns 0 and reports no change; a rate appears only once updateInterval
        // milliseconds have passed.
        FrameRateCalc calc = new FrameRateCalc { updateInterval = 50 };
        Stopwatch clock = Stopwatch.StartNew();
        Assert.Equal(0, calc.CalculateFPS());
        Assert.False(calc.IsChanged());

        System.Threading.Thread.Sleep(60);
        double fps = calc.CalculateFPS();
        double most = 2 * 1000.0 / 50;
        // Two calls in at least 50 ms give at most 40 fps. The lower bound allows 20 ms beyond the
        // measured time: 62 ms elapsed gives about 24.4.
        double least = 2 * 1000.0 / (clock.ElapsedMilliseconds + 20);

        Assert.True(calc.IsChanged());
        Assert.InRange(fps, least, most);
        // Called again before another interval has passed, it keeps the last rate and reports no
        // change.
        Assert.Equal(fps, calc.CalculateFPS());
        Assert.False(calc.IsChanged());
    }

    private class FloatEquality : IEqualityComparer<float>
    {
        /// <summary>
        /// Floats within 1e-4 count as equal; the constant hash leaves every comparison to Equals.
        /// </summary>
        public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-4f; }
        public int GetHashCode(float value) { return 0; }
    }
}
