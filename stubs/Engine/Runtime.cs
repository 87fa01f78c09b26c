// Stand-in for the Unity engine: scenes (built by the host's registered builders), PlayerPrefs
// kept in a file, Application settings, input fed by the host, time, logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static int active = -1;
        static int pending = -1;
        static AsyncOperation pendingAsync;

        /// <summary>The host registers what a scene holds; the engine holds no scene of its own.</summary>
        public static void Register(int buildIndex, string name, Action builder) { builders[buildIndex] = builder; names[buildIndex] = name; }

        public static Scene GetActiveScene() => new Scene { buildIndex = active, name = names.TryGetValue(active, out var n) ? n : "" };

        /// <summary>Takes effect at the start of the next frame, as in the engine.</summary>
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // An unknown index throws here. Unity logs an error instead of throwing.
            if (!builders.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not in the build");
            pending = index;
            pendingAsync = null;
        }

        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(index, mode);
            pendingAsync = new AsyncOperation();
            return pendingAsync;
        }

        internal static void Reset() { active = -1; pending = -1; pendingAsync = null; }

        /// <summary>Progress stops at 0.9 while activation is held back; isDone after the switch.</summary>
        internal static void ProcessLoads()
        {
            if (pending < 0) return;
            var op = pendingAsync;
            if (op != null)
            {
                op.progress = Math.Min(0.9f, op.progress + 0.45f);
                if (op.progress < 0.9f || !op.allowSceneActivation) return;
            }
            int index = pending;
            pending = -1;
            pendingAsync = null;
            // The mode argument is never read, so every load destroys the root objects not kept,
            // in Additive mode too. In Unity, an additive load leaves the scenes already loaded in
            // place.
            foreach (var go in Engine.AllObjects.Where(g => g.transform.parent == null && !g.keep && !g.destroyed)) Object.Destroy(go);
            active = index;
            Engine.BeginLoading();
            try { builders[index](); }
            finally { Engine.EndLoading(); }
            if (op != null) { op.progress = 1; op.isDone = true; }
            Engine.Broadcast("OnLevelWasLoaded", index);
        }
    }
}

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// <summary>Read from the environment (see README), settable by the host and the tests.</summary>
    public static class Application
    {
        static string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.CurrentDirectory, "data");
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }
        public static string version { get; set; } = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";
        public static NetworkReachability internetReachability { get; set; } =
            Environment.GetEnvironmentVariable("GAME_NETWORK") == "offline" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
    }

    /// <summary>Kept in PlayerPrefs.json in the data folder, written on every change so it survives a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string file;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values == null || file != f)
                {
                    file = f;
                    values = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(f)) : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void Reload() => values = null;
        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
        static T Get<T>(string key, JsonValueKind kind, T def, Func<JsonElement, T> read) => Values.TryGetValue(key, out var e) && e.ValueKind == kind ? read(e) : def;

        public static void SetInt(string key, int v) => Set(key, new[] { v });
        public static void SetFloat(string key, float v) => Set(key, v);
        public static void SetString(string key, string v) => Set(key, v ?? "");
        public static int GetInt(string key, int def = 0) => Get(key, JsonValueKind.Array, def, e => e[0].GetInt32());
        public static float GetFloat(string key, float def = 0) => Get(key, JsonValueKind.Number, def, e => e.GetSingle());
        public static string GetString(string key, string def = "") => Get(key, JsonValueKind.String, def, e => e.GetString());
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            var all = Values;
            File.WriteAllText(file, JsonSerializer.Serialize(all));
        }
    }

    public enum KeyCode { None, Escape, Return, Space, Insert, Delete, F, A, B, C, D, E }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRateUnbiased { get; set; }
    }

    /// <summary>Fed by the host: a pressed key is down for the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static void PressKey(KeyCode key) => next.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        internal static void EndFrame() { down.Clear(); down.UnionWith(next); next.Clear(); }
        internal static void Reset() { down.Clear(); next.Clear(); gyro = new Gyroscope(); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Debug
    {
        public static event Action<string> Logged;
        public static bool Quiet = Environment.GetEnvironmentVariable("GAME_QUIET_LOG") == "1";
        static void Write(string kind, object m)
        {
            var line = kind + m;
            Logged?.Invoke(line);
            if (!Quiet) Console.Error.WriteLine(line);
        }
        public static void Log(object m) => Write("[log] ", m);
        public static void LogWarning(object m) => Write("[warning] ", m);
        public static void LogException(Exception e) => Write("[exception] ", e);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Resources
    {
        /// <summary>
        /// This stub frees nothing and gives back an operation that is already done. In Unity, the
        /// unloading runs over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }
}
