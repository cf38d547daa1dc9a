// Stand-in for the engine's Time, Input, Debug, Application and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float s_DeltaTime;
        internal static bool inFixedStep;
        internal static float fixedTime;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void Advance()
        {
            unscaledDeltaTime = Engine.FrameTime;
            s_DeltaTime = Engine.FrameTime * timeScale;
            time += s_DeltaTime;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// Input the host queues for the next frame; it is cleared once that frame has run.
    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static bool s_MouseDown;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        /// <summary>
        /// Only button 0 can report a press here, so any other button always gives false, while
        /// Unity also tracks the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }

        public static void QueueMouseDown(Vector3 screenPos)
        {
            mousePosition = screenPos;
            s_MouseDown = true;
        }
        public static void QueueTouch(Vector2 screenPos, TouchPhase phase = TouchPhase.Began)
        {
            s_Touches.Add(new Touch { position = screenPos, phase = phase });
        }
        public static void QueueKeyDown(KeyCode key) { s_Keys.Add(key); }

        internal static void EndFrame()
        {
            s_MouseDown = false;
            s_Touches.Clear();
            s_Keys.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("[error] " + exception); }
    }

    public enum SystemLanguage
    {
        Chinese, English, French, German, Japanese, Korean, Spanish, ChineseSimplified, ChineseTraditional
    }


    public static class Application
    {
        /// GAME_DATA_PATH, else a folder under the user's local application data; made on first use.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-host");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// GAME_LANGUAGE names a SystemLanguage value; English when unset or unknown.
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage lang;
                return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), true, out lang) ? lang : SystemLanguage.English;
            }
        }


        /// <summary>
        /// Only prints the address; Unity hands it to the platform's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }

        public static void Quit()
        {
            Console.WriteLine("[quit]");
            Engine.quitRequested = true;
        }
    }

    /// Kept in prefs.json under persistentDataPath, read at first use (again if that path changes).
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store s_Store;
        static string s_File;

        static Store Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "prefs.json");
                if (s_Store == null || file != s_File)
                {
                    s_File = file;
                    s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return s_Store;
            }
        }

        public static void Save()
        {
            Store store = Prefs;
            File.WriteAllText(s_File, JsonSerializer.Serialize(store));
        }

        public static int GetInt(string key, int defaultValue = 0) { int v; return Prefs.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { float v; return Prefs.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return Prefs.strings.TryGetValue(key, out v) ? v : defaultValue; }

        /// <summary>
        /// Each setter writes the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Prefs.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Prefs.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Prefs.strings[key] = value; Save(); }

        public static bool HasKey(string key) { return Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key); }

        static void Remove(string key)
        {
            Prefs.ints.Remove(key);
            Prefs.floats.Remove(key);
            Prefs.strings.Remove(key);
        }
    }
}
