// Stand-in for the Unity engine (not Unity's code): the player's services. Time, input, random
// numbers, logging, saved preferences, paths, scenes and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// This stub always reports LinuxPlayer, whatever machine it runs on, while Unity reports
        /// the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string version => EnginePlayer.ProductVersion;

        public static string identifier => EnginePlayer.ProductIdentifier;

        /// <summary>From the setting GAME_DATA_DIR, else a folder in the user's home; made on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".driving-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Unity's dataPath is the game's installed data folder; here it is a Data folder under
        /// persistentDataPath, and this getter does not create it.
        /// </summary>
        public static string dataPath => Path.Combine(persistentDataPath, "Data");

        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

        /// <summary>
        /// This stub only writes the URL to the output and opens nothing, unlike Unity, which hands
        /// it to the system.
        /// </summary>
        public static void OpenURL(string url) => EnginePlayer.Output("OpenURL: " + url);

        public static void Quit()
        {
            EnginePlayer.Output("Application.Quit");
            EnginePlayer.QuitRequested = true;
        }
    }

    public static class Time
    {
        static float scale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

        /// <summary>
        /// The upper bound is never returned here, since NextDouble stays below 1, while Unity's
        /// float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        internal static void Press(KeyCode key) => pressed.Add(key);

        internal static void EndFrame() => pressed.Clear();

        public static bool GetKey(KeyCode key) => pressed.Contains(key);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => EnginePlayer.Output(message?.ToString() ?? "Null");

        /// <summary>
        /// This stub sends errors to the same output as plain logs with nothing to mark them,
        /// unlike Unity's separate error log type.
        /// </summary>
        public static void LogError(object message) => Log(message);

        public static void LogException(Exception exception) => Log(exception.GetType().Name + ": " + exception.Message);
    }

    /// <summary>Kept in a file under persistentDataPath, so values survive a restart.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string storePath;

        static Store Current
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (store == null || path != storePath)
                {
                    storePath = path;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return store;
            }
        }

        internal static void Reload() => store = null;

        static void Save() => File.WriteAllText(storePath, JsonSerializer.Serialize(store));

        public static int GetInt(string key, int defaultValue = 0) =>
            Current.ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Current.floats.TryGetValue(key, out float v) ? v : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Current.strings.TryGetValue(key, out string v) ? v : defaultValue;

        /// <summary>
        /// Each Set writes the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { Current.ints[key] = value; Save(); }

        public static void SetFloat(string key, float value) { Current.floats[key] = value; Save(); }

        public static void SetString(string key, string value) { Current.strings[key] = value; Save(); }
    }

    public static class SystemInfo
    {
        static string id;

        /// <summary>Stable for the machine: a hash of its machine id, or of its name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id != null) return id;
                string source = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Resources
    {
        /// <summary>The prefab the host registered under that path, or null.</summary>
        public static Object Load(string path) => World.prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame; every object not kept by DontDestroyOnLoad goes.</summary>
        public static void LoadScene(string sceneName) => World.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = World.activeScene };
    }
}
