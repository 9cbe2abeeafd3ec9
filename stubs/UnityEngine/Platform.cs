// Stand-in for the engine's platform services (UnityEngine): Time, Input, Screen, Application,
// PlayerPrefs (kept in a small text file), QualitySettings and Debug (the log goes to standard error).
// Pages that Application.OpenURL would open are printed to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        internal static float time;

        public static float deltaTime { get; private set; }

        /// <summary>
        /// Frames of 1/60 s since the start, whatever the time scale.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance()
        {
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += Engine.FrameTime;
        }

        internal static void Clear()
        {
            timeScale = 1;
            time = deltaTime = realtimeSinceStartup = 0;
        }
    }

    public enum KeyCode
    {
        W,
        S,
        P,
        Escape,
        LeftShift,
        RightShift
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> ReleaseAtEndOfFrame = new HashSet<KeyCode>();
        internal static Vector3 Pointer;
        internal static bool Button;

        static Input()
        {
            Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && Button;
        }

        public static Vector3 mousePosition
        {
            get { return Pointer; }
        }

        internal static void EndFrame()
        {
            Down.Clear();
            Held.ExceptWith(ReleaseAtEndOfFrame);
            ReleaseAtEndOfFrame.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            Held.Clear();
            Pointer = new Vector3(Screen.width / 2f, 0, 0);
            Button = false;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static bool fullScreen { get; private set; }

        static Screen()
        {
            Clear();
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            fullScreen = fullscreen;
        }

        internal static void Clear()
        {
            SetResolution(960, 600, false);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The page the game runs in; set by the host.
        /// </summary>
        public static string absoluteURL { get; set; } = "";

        /// <summary>
        /// The folder beside the game; set by the host.
        /// </summary>
        public static string dataPath { get; set; } = ".";

        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("open " + url);
        }

        public static float GetStreamProgressForLevel(string levelName)
        {
            return Engine.Levels.ContainsKey(levelName) ? 1 : 0;
        }

        /// <summary>
        /// Runs the level's builder, which adds its objects to the scene.
        /// </summary>
        public static void LoadLevelAdditive(string name)
        {
            Engine.Levels[name]();
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The file the values are kept in; set by the host.
        /// </summary>
        public static string FilePath { get; set; }

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string value;
            return Load().TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Dictionary<string, string> values = Load();
            values[key] = value.ToString("R", CultureInfo.InvariantCulture);
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Nothing is drawn, so the level changes nothing here.
        /// </summary>
        public static void SetQualityLevel(int index)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Nothing is drawn.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}
