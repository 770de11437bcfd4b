// A stand-in for the Unity engine: time, input, screen, cursor, application, resources, player prefs and the log.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = 0;
            timeScale = 1;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None, Space, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        // The example presses a key for the next frame.
        public static void PressKey(KeyCode key) { down.Add(key); }

        internal static void EndFrame() { down.Clear(); }

        internal static void Reset()
        {
            down.Clear();
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 unless code sets it, unlike Unity, where width and height are
        /// read-only and report the actual screen or window size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        // the texture last given, for the example to show
        public static Texture2D current { get; internal set; }

        /// <summary>
        /// Only records the texture: the hotspot and cursor mode are ignored, whereas Unity applies
        /// all three to the cursor it draws.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { current = texture; }
    }

    public static class Application
    {
        /// <summary>
        /// Only raises the flag the example's loop checks, whereas Unity's Quit shuts the player
        /// down.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The example registers what a Resources folder would hold.
        public static void Add(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
    }

    // Kept in a file between runs, as Unity keeps them; FilePath points elsewhere (the tests use their own).
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt";

        public static string FilePath { get => path; set { path = value; values = null; } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // The whole file is rewritten on every set, whereas Unity by default writes
            // preferences to disk only on quit or on PlayerPrefs.Save.
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }

        static string Get(string key) => Values.TryGetValue(key, out string v) ? v : null;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key), out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(path);
        }
    }

    public static class Debug
    {
        public static readonly List<string> log = new List<string>();

        public static void Log(object message) { log.Add(message?.ToString()); }
        public static void LogWarning(object message) { log.Add("Warning: " + message); }
        public static void LogError(object message) { log.Add("Error: " + message); Console.Error.WriteLine(message); }
    }
}
