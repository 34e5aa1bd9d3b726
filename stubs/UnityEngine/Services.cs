// Stand-in for the Unity engine's static services (Time, Input, Screen, Application, Debug,
// PlayerPrefs, JsonUtility), which can't be had here. Input and the data folder are set by the
// host; logs go to the standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : Engine.FrameTime;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes in pixels that anything can set, unlike Unity, where Screen.width and height
        /// are read-only and follow the real display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>
    /// Mouse button 0 and its position; Press, Move and Release are the host's side. Down and up
    /// are seen in the next frame only.
    /// </summary>
    public static class Input
    {
        private static bool held;
        private static bool down;
        private static bool up;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static void Press(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            held = down = true;
        }

        public static void Move(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
        }

        public static void Release()
        {
            held = false;
            up = true;
        }

        internal static void EndFrame()
        {
            down = up = false;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// Where PlayerPrefs keeps its file; the host sets it.
        /// </summary>
        public static string persistentDataPath { get; set; } = Environment.CurrentDirectory;

        public static void OpenURL(string url)
        {
            // Only prints the link, unlike Unity, which opens it in the system's browser.
            Console.WriteLine("[Application] OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[Error] " + message);
        }

        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace?.Split('\n')[0].Trim();
            Console.WriteLine($"[Exception] {exception.GetType().Name}: {exception.Message} {at}");
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Current
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Current.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Current.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Current.ints.ContainsKey(key) || Current.strings.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Current.strings.Remove(key);
            Current.ints[key] = value;
            // The file is written at once, unlike Unity, which keeps changes in memory until Save
            // is called or the application quits.
            Save();
        }

        public static void SetString(string key, string value)
        {
            Current.ints.Remove(key);
            Current.strings[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
        }
    }

    /// <summary>
    /// JSON over public fields.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Writes public properties as well as public fields, and skips private fields marked
        /// SerializeField, unlike Unity's JsonUtility, which writes public and SerializeField
        /// fields only.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
