// Stand-in for Unity's engine: time, application, screen, input, device info, logging, JSON and PlayerPrefs.
// Time and input are fed by EngineHost; PlayerPrefs live in a JSON file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get => scale; set => scale = value < 0f ? 0f : value; }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        // The player the game is built for.
        public static RuntimePlatform platform => RuntimePlatform.Android;
        // Set by the host; by default a folder under the user's local data folder.
        public static string persistentDataPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify) is { Length: > 0 } home
                ? home : Path.GetTempPath(), "UnityGame");
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height default to 1080 by 1920 and can be set, unlike Unity, where both are
        /// read-only and give the actual screen or window size.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        static string id;
        // Stable for this machine and user.
        public static string deviceUniqueIdentifier => id ??= Convert.ToHexString(
            SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    /// <summary>
    /// Only five keys besides None exist here, unlike Unity's KeyCode, which names every key and
    /// gives Space and the arrows other numeric values.
    /// </summary>
    public enum KeyCode { None, Space, UpArrow, DownArrow, LeftArrow, RightArrow }

    // What the host queued is reported during the next frame only.
    public static class Input
    {
        static readonly List<(KeyCode key, int mouse, Vector3 at)> queued = new List<(KeyCode, int, Vector3)>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 ever reports a press or release, unlike Unity, which also reports buttons
        /// 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        // mouse: 0 a key, 1 button 0 down, 2 button 0 up.
        internal static void Queue(KeyCode key, int mouse, Vector3 at) => queued.Add((key, mouse, at));

        internal static void BeginFrame()
        {
            foreach (var (key, mouse, at) in queued)
            {
                if (mouse == 0) keysDown.Add(key);
                else
                {
                    if (mouse == 1) mouseDown = true; else mouseUp = true;
                    mousePosition = at;
                }
            }
            queued.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = mouseUp = false;
        }

        internal static void Clear()
        {
            queued.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        static string Text(object message) => message is null ? "Null" : message.ToString();
        public static void Log(object message) => Console.WriteLine(Text(message));
        /// <summary>
        /// Warnings and errors go to standard output like plain messages, unlike Unity, which
        /// records them at their own log level.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine(Text(message));
        public static void LogError(object message) => Console.WriteLine(Text(message));
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With IncludeFields, System.Text.Json writes public fields and public properties but
        /// skips private [SerializeField] fields, whereas Unity's JsonUtility writes public and
        /// [SerializeField] fields and no properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => obj is null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }

    // A key holds one int or string. Read from the file at first use and again whenever
    // persistentDataPath has changed since; written by Save (and by EngineHost.Quit).
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true
        };
        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Values
        {
            get
            {
                string path = FilePath;
                if (store is null || path != loadedFrom)
                {
                    store = Load(path);
                    loadedFrom = path;
                }
                return store;
            }
        }

        static Store Load(string path)
        {
            if (!File.Exists(path)) return new Store();
            try
            {
                var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) ?? new Store();
                s.ints ??= new Dictionary<string, int>();
                s.strings ??= new Dictionary<string, string>();
                return s;
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + path + " (" + e.Message + "); starting empty");
                return new Store();
            }
        }

        static Store Clear(string key)
        {
            var s = Values;
            s.ints.Remove(key);
            s.strings.Remove(key);
            return s;
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Clear(key).ints[key] = value;
        public static void SetString(string key, string value) => Clear(key).strings[key] = value;
        public static void DeleteAll()
        {
            _ = Values;
            store = new Store();
        }
        public static void Save()
        {
            string path = FilePath;
            var s = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(s, options));
        }
    }
}
