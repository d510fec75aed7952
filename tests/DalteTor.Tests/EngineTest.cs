using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DalteTor.Net.ExtremeMotion;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine stand-in and camera stand-in, with the game's static state
/// cleared and its own save folder; the levels that load are recorded.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected const float Frame = 1f / 60f;
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "daltetor-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> loadedLevels = new List<string>();
    protected readonly Dictionary<string, Func<GameObject>> scenes = new Dictionary<string, Func<GameObject>>();

    protected EngineTest()
    {
        Engine.Reset();
        Generator.Reset();
        Environment.SetEnvironmentVariable(Application.PersistentDataPathSetting, dataPath);
        SetStatic(typeof(Singleton<ProfileManager>), "instance", null);
        SetStatic(typeof(ApplicationState), "isQuitting", false);
        UISelectionCursor.UseMotionTracking = false;
        Engine.SceneLoader = (name, additive) =>
        {
            loadedLevels.Add(name);
            Func<GameObject> build;
            if (scenes.TryGetValue(name, out build))
            {
                build();
            }
        };
    }

    protected static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    /// <summary>
    /// The one folder that the profile store made under this test's data path.
    /// </summary>
    protected string SaveFolder()
    {
        return Directory.GetDirectories(dataPath).Single();
    }

    protected static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(Frame);
        }
    }

    protected static void PressKey(KeyCode key)
    {
        Input.Press(key);
        Engine.Step(Frame);
        Input.Release(key);
    }

    protected static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    /// <summary>
    /// What a menu scene holds: a root tagged UIScene with a PanelParent, and the common background
    /// whose width (10 world units here) sets the slide distance.
    /// </summary>
    protected static GameObject UIScene(string name)
    {
        GameObject root = Child(null, name, typeof(UIRoot));
        root.tag = "UIScene";
        GameObject panel = Child(root, "Panel_CommonUI", typeof(UIPanel));
        Child(panel, "Sprite_Background", typeof(UISprite)).transform.localScale = new Vector3(10f, 1f, 1f);
        Child(root, "PanelParent");
        return root;
    }

    public void Dispose()
    {
        List<Exception> errors = new List<Exception>(Engine.Exceptions);
        Engine.Reset();
        Generator.Reset();
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
        Assert.Empty(errors);
    }
}
