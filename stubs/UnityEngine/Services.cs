// Stand-in for Unity's static services (Time, Screen, Application, SystemInfo, Input, Debug, PlayerPrefs,
// Resources, SceneManager) and attributes: frame time, an Android-like device, prefs kept in a file
// under persistentDataPath, resources read from the Resources folders the build copies beside the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public static class Time
    {
        /// <summary>Game time: frames of 1/30 s, starting at 0 in the first frame.</summary>
        public static float time { get { return Math.Max(0, Engine.s_Frame - 1) * Engine.FrameTime; } }
        /// <summary>
        /// Every frame counts as exactly one FrameTime however long it took to run, where Unity
        /// measures the real time between frames.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, where Unity reports the real window or display resolution.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public enum RuntimePlatform { Android = 11 }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static string s_DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".arrowio");
        public static string persistentDataPath { get { return s_DataPath; } }
        public static string identifier { get { return "com.DefaultCompany.arrowio"; } }
        /// <summary>
        /// Always Android and always on a local network, whatever machine runs it.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                string c = CultureInfo.CurrentUICulture.Name;
                if (c.StartsWith("zh")) return c.Contains("TW") || c.Contains("HK") || c.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (c.StartsWith("pt")) return SystemLanguage.Portuguese;
                if (c.StartsWith("ru")) return SystemLanguage.Russian;
                if (c.StartsWith("es")) return SystemLanguage.Spanish;
                if (c.StartsWith("fr")) return SystemLanguage.French;
                return SystemLanguage.English;
            }
        }
        public static void Quit() { Engine.QuitRequested = true; }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class SystemInfo
    {
        /// <summary>A random id made once and kept in the data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.s_Keys.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log.WriteLine(message); }
        public static void LogError(object message) { Engine.Log.WriteLine("Error: " + message); }
    }

    /// <summary>Kept in the file PlayerPrefs.txt under persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }

        static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in s_Values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v; int i;
            // Values are kept as text, so a key stored with SetString that holds digits reads back
            // as a number here, where Unity returns the default for a key of the wrong type.
            return s_Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }
        /// <summary>
        /// Each Set rewrites the whole file at once, where Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { s_Values[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return s_Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { s_Values[key] = value ?? ""; Save(); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        internal static void Unload() { s_Loaded.Clear(); }

        /// <summary>Where the build copies the Resources folders of src.</summary>
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>As Load; missing sound loads as a silent clip.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            if (o is T || typeof(T) != typeof(AudioClip)) return o as T;
            return (T)(s_Loaded[path] = new AudioClip { name = Path.GetFileName(path) });
        }

        public static Object Load(string path)
        {
            Object o;
            if (s_Loaded.TryGetValue(path, out o) && o) return o;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = null;
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) { file = f; break; }
            // A missing file gives a blank Texture2D, where Unity's Resources.Load returns null;
            // through Load<T>, any type other than a texture or a sound then comes back null from
            // the cast.
            if (file == null) o = new Texture2D();  // missing art: a blank texture
            else if (file.EndsWith(".prefab")) o = Prefabs.Parse(File.ReadAllText(file, Encoding.UTF8), path);
            else o = new TextAsset { text = File.ReadAllText(file, Encoding.UTF8) };
            o.name = Path.GetFileName(path);
            return s_Loaded[path] = o;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Engine scenes are not written: a load empties the scene of all but DontDestroyOnLoad roots.</summary>
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName); }
    }
}
