// Stand-in for the Unity engine's services: Time, Input and KeyCode, Debug, Application and
// PlayerPrefs (kept in a JSON file so that a second run finds what the first saved).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// In Unity, deltaTime, time, unscaledDeltaTime and realtimeSinceStartup are read-only
        /// properties that the engine advances. Here they are plain fields that hold whatever was
        /// last assigned.
        /// </summary>
        public static float deltaTime, time, unscaledDeltaTime, realtimeSinceStartup;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static void Reset()
        {
            deltaTime = time = unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        A, D, H, K, O, Space
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>True for the whole frame after the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        internal static void Release(KeyCode key) { held.Remove(key); }
        internal static void EndFrame() { down.Clear(); }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>Raised by Quit; the host ends the program.</summary>
        public static event Action quitting;

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            if (quitting != null) quitting();
        }

        /// <summary>
        /// Unity opens the URL in the system browser. This stub only writes it to the console.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "StickmanFight", "playerprefs.json");

        /// <summary>The file that holds the values (the stand-in's own; tests point it elsewhere).</summary>
        public static string FilePath
        {
            get { return path; }
            set { path = value; values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }

        /// <summary>
        /// Unity keeps changes in memory until PlayerPrefs.Save or quit. This stub rewrites the
        /// whole JSON file on every set.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }
}
