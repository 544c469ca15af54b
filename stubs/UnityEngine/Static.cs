// The stand-in for Unity's engine: time, input, saved preferences, the application, resources and the cursor.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only here; Unity's fixedDeltaTime has the same default but can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale = 1;
    }

    public enum KeyCode { Return = 13, Escape = 27, C = 99, X = 120, Z = 122, UpArrow = 273, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);
    }

    // Kept in memory and, where the host names a file, read from it at start and written to it at each set.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (path != null && File.Exists(path))
            {
                foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                {
                    values[p[0]] = p[1] == "int" ? int.Parse(p[2]) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
                }
            }
        }

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out object v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        static void Set(string key, object value)
        {
            values[key] = value;
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t" + ((System.IFormattable)p.Value).ToString(null, CultureInfo.InvariantCulture)));
            }
        }
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static bool isWebPlayer => false;

        // Swaps in the host's scene of that name at the end of the frame.
        public static void LoadLevel(string name) => Host.sceneToLoad = name;

        public static void Quit() => Host.Quit = true;
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.resources.TryGetValue(path, out Object o) ? o : null;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }
}
