// The start, standing in for the Unity player: it builds the first scene, runs frames at 60 a
// second, turns each line typed on standard input into a key press and stops when the game quits
// or the input ends. Scenes after the first hold nothing, since scenes are not part of the project.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    private const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        FirstScene.Create();
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        // After the input ends, one more second of frames lets the last key's work finish.
        int framesAfterInput = 60;
        while (!Engine.QuitRequested && framesAfterInput > 0)
        {
            string line;
            if (lines.TryTake(out line))
            {
                KeyCode key = KeyFor(line);
                Input.Press(key);
                Engine.Step(FrameTime);
                Input.Release(key);
            }
            else if (lines.IsCompleted)
            {
                framesAfterInput--;
            }
            Engine.Step(FrameTime);
            Thread.Sleep((int)(FrameTime * 1000f));
        }
        return 0;
    }

    /// <summary>
    /// An empty line is Return; a key's name (Escape, P, Alpha1) or a single letter or digit is that
    /// key; anything else is Space.
    /// </summary>
    public static KeyCode KeyFor(string line)
    {
        string text = line.Trim();
        KeyCode key;
        if (text.Length == 0)
        {
            return KeyCode.Return;
        }
        if (text.Length == 1 && char.IsDigit(text[0]))
        {
            return KeyCode.Alpha0 + (text[0] - '0');
        }
        if (Enum.TryParse(text, true, out key))
        {
            return key;
        }
        return KeyCode.Space;
    }
}

/// <summary>
/// The boot scene: the objects that the first scene holds.
/// </summary>
public static class FirstScene
{
    public static void Create()
    {
        new GameObject("ApplicationState").AddComponent<ApplicationState>();
        new GameObject("TrackingManager").AddComponent<TrackingManager>();
        new GameObject("SplashScreen").AddComponent<SplashScreen>();
        new GameObject("AchievementManager").AddComponent<AchievementManager>();
    }
}
