// Stand-in for Unity's Application, Time, Screen, SystemInfo, Debug, Input, LayerMask and SortingLayer (engine stand-in: an Android phone, simulated time).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string _persistentDataPath, _created;

        // GAME_PERSISTENT_DATA_PATH, else ~/.local/share/game-player; settable (tests use a fresh folder). The folder is created.
        public static string persistentDataPath
        {
            get
            {
                _persistentDataPath = _persistentDataPath ?? Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-player");
                if (_created != _persistentDataPath) Directory.CreateDirectory(_created = _persistentDataPath);
                return _persistentDataPath;
            }
            set => _persistentDataPath = value;
        }

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// Always Android here, unlike Unity, which reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version { get; set; } = "1.0.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Always true here, unlike Unity, which gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            EngineHost.QuitRequested = true;
            EngineHost.Broadcast("OnApplicationQuit");
        }
    }

    public static class Time
    {
        internal const float Step = 1f / 40f;
        internal static double _time, _unscaled;
        static float _deltaTime = Step;

        public static float deltaTime => _deltaTime;
        /// <summary>
        /// A fixed 1/40 s here, unlike Unity, which measures the real time between frames;
        /// realtimeSinceStartup likewise only counts simulated frames, not wall-clock time.
        /// </summary>
        public static float unscaledDeltaTime => Step;
        public static float time => (float)_time;
        public static float realtimeSinceStartup => (float)_unscaled;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            frameCount++;
            _deltaTime = Step * timeScale;
            _time += _deltaTime;
            _unscaled += Step;
        }

        internal static void Reset()
        {
            _time = _unscaled = 0;
            _deltaTime = Step;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size and dpi are fixed phone values here, unlike Unity, which reports the
        /// actual display.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        // 32 hex characters, stable for a machine and persistent folder.
        public static string deviceUniqueIdentifier => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath))).ToLowerInvariant();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32
    }

    // No touches; EngineHost.PressKey presses a key for the next frame.
    public static class Input
    {
        internal static HashSet<KeyCode> _down = new HashSet<KeyCode>(), _next = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
    }

    public struct LayerMask
    {
        static readonly List<string> _layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        // The built-in layers keep Unity's numbers; a project layer gets the next free one from 8 on.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int index = _layers.IndexOf(layerName);
            // An unknown name is added as a new layer here, unlike Unity, which returns -1 for a
            // layer the project does not define.
            if (index < 0)
            {
                _layers.Add(layerName);
                index = _layers.Count - 1;
            }
            return index;
        }
    }

    public struct SortingLayer
    {
        // "Default" is 0; another name gets a stable id from its hash.
        public static int NameToID(string name)
        {
            if (name == "Default") return 0;
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            return (int)(h & 0x7fffffff);
        }
    }
}
