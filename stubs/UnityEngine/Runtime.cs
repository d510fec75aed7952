// Stand-in for the Unity 4 engine: Time, Input (set by the host for the next frame), Screen,
// Application (levels, persistentDataPath from a setting, OpenURL, Quit) and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// Here this advances only by the frame steps the host passes to Advance, not by the wall
        /// clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;

        internal static void Advance(float realDelta)
        {
            deltaTime = realDelta * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += realDelta;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = timeSinceLevelLoad = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// The host sets what happens in the next frame (Press, Release, mouse, touches); the "down" and
    /// "up" edges last one frame.
    /// </summary>
    public static partial class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        public static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static partial class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 unless the host sets it, unlike Unity, where it
        /// reports the real window or display size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static bool showCursor = true;

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
            showCursor = true;
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }

    public static partial class Application
    {
        /// <summary>
        /// The setting that moves the saved data (the profiles): the folder it names, else DalteTor in
        /// the user's local application data folder.
        /// </summary>
        public const string PersistentDataPathSetting = "UNITY_PERSISTENT_DATA_PATH";

        public static string loadedLevelName { get; private set; }

        public static RuntimePlatform platform
        {
            // This stub always reports LinuxPlayer, unlike Unity, which reports the platform the
            // player actually runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathSetting);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DalteTor");
                }
                return path;
            }
        }

        public static string dataPath
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); }
        }

        public static void LoadLevel(string name)
        {
            Engine.QueueLevel(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            Engine.QueueLevel(name, true);
        }

        public static void OpenURL(string url)
        {
            // The URL is only written to the console in this stub, while Unity opens it in the
            // system's browser.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.QueueQuit();
        }

        internal static void LevelLoaded(string name)
        {
            loadedLevelName = name;
            Time.timeSinceLevelLoad = 0f;
        }

        internal static void Reset()
        {
            loadedLevelName = string.Empty;
        }
    }

    public static partial class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }
}
