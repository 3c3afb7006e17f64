// Stand-in for Unity's Time, Application, Screen, QualitySettings, Debug, PlayerPrefs, Resources and TextAsset (no device here):
// a simulated clock, a 1080x1920 screen, logs on stdout, prefs in an XML file, text assets read from Resources/ beside the build.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime => Engine.FrameTime;
        /// <summary>
        /// Both deltaTime and fixedDeltaTime give the engine's frame time here, while in Unity
        /// fixedDeltaTime is the separate, settable physics step.
        /// </summary>
        public static float fixedDeltaTime => Engine.FrameTime;
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1, IPhonePlayer = 8, LinuxPlayer = 13
    }

    public static class Application
    {
        static string path;
        internal static string DataPath => path ??= Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(DataPath); return DataPath; }
            set => path = value;
        }
        /// <summary>
        /// The version is a fixed "1.0" here, while Unity returns the version set in the player
        /// settings.
        /// </summary>
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This only prints the URL, while Unity opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class QualitySettings
    {
        static int level;
        public static int vSyncCount { get; set; } = 1;
        /// <summary>
        /// This only stores the index and ignores applyExpensiveChanges, while Unity switches the
        /// active quality settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("Error: " + (message?.ToString() ?? "Null"));
        public static void LogException(Exception exception) => Console.WriteLine(exception);
    }

    // Kept in memory, loaded from <persistentDataPath>/PlayerPrefs.xml (again when the path changes), written by Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;
        static string File(string dir) => Path.Combine(dir, "PlayerPrefs.xml");

        static Dictionary<string, object> D
        {
            get
            {
                if (prefs != null && loadedFrom == Application.DataPath) return prefs;
                loadedFrom = Application.DataPath;
                prefs = new Dictionary<string, object>();
                if (System.IO.File.Exists(File(loadedFrom)))
                    foreach (var e in XDocument.Load(File(loadedFrom), LoadOptions.PreserveWhitespace).Root.Elements("pref"))
                        prefs[(string)e.Attribute("name")] = (string)e.Attribute("type") == "int" ? int.Parse(e.Value, CultureInfo.InvariantCulture) : e.Value;
                return prefs;
            }
        }
        internal static void Forget() => prefs = null;

        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => D[key] = value;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => D[key] = value;
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void Save() =>
            new XDocument(new XElement("unity_prefs", D.Select(kv => new XElement("pref", new XAttribute("name", kv.Key),
                new XAttribute("type", kv.Value is int ? "int" : "string"), kv.Value))))
            .Save(File(Application.persistentDataPath));
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only text assets load here: a type that TextAsset can't be assigned to gives null,
            // where Unity would load that kind of asset.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var ext in new[] { ".xml", ".txt", ".json", ".bytes" })
            {
                var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (System.IO.File.Exists(f)) return new TextAsset(System.IO.File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) => data = bytes;
        public string text => new StreamReader(new MemoryStream(data)).ReadToEnd();
        public override string ToString() => text;
    }
}
