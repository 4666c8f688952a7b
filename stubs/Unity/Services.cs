// Stand-in for the Unity engine's services that src uses: Time (the frame clock), Input (set by the
// host), Debug (printed lines), Application, Screen (1080 x 1920), PlayerPrefs (kept in a file in the
// persistent data folder), Resources (Assets/Resources/<path>.txt from the working folder, and what the
// host registered) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get { return Engine.FrameTime; } }
        /// <summary>
        /// Grows by each frame's delta, so it follows the frame clock. Unity's realtimeSinceStartup
        /// measures real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            time += dt;
            realtimeSinceStartup += dt;
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> next = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>The host's part: that key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { next.Add(key); }

        internal static void BeginFrame() { down.UnionWith(next); next.Clear(); }

        internal static void EndFrame() { down.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
        public static void LogException(Exception e) { Console.WriteLine("[exception] " + e); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The persistent data folder: PUZZLE_DATA_DIR, or a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PUZZLE_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "twin-boards");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The app's version: PUZZLE_APP_VERSION, or 1.0.</summary>
        public static string version { get { return Environment.GetEnvironmentVariable("PUZZLE_APP_VERSION") ?? "1.0"; } }
        public static string identifier { get { return "com.example.twinboards"; } }
        public static string productName { get { return "Twin Boards"; } }
        public static int targetFrameRate;
        /// <summary>
        /// Always reports a local network connection, whatever the machine's state, unlike Unity.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>
        /// Only prints the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[app] open url " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values, where Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values) lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>Forgets what was read, so the next access reads the file again (a new run).</summary>
        public static void Reload() { values = null; }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        /// <summary>
        /// Each SetInt, SetString or DeleteAll rewrites the whole file at once. Unity keeps changes
        /// in memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        public string text = "";
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                string file = Path.Combine(Environment.CurrentDirectory, "Assets", "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            }
            if (Engine.resources.TryGetValue(path, out Object found))
            {
                if (type.IsInstanceOfType(found)) return found;
                if (found is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            // A path with no entry gives a new empty instance of any other type that is not a
            // Component, not a GameObject and not abstract. Unity's Resources.Load returns null
            // for a path with no asset.
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && !type.IsAbstract && type != typeof(Object))
                return (Object)Activator.CreateInstance(type, true);
            return null;
        }
    }
}
