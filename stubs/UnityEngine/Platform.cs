// Stand-in for Unity's runtime services: Time (the simulated clock), Debug and LogType (lines
// collected for Engine.TakeLog), Application (paths, language, OpenURL logged),
// SystemLanguage, PlayerPrefs (kept in a file in the data folder), Screen (1920x1080), and the
// RequireComponent and SerializeField attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time;
        internal static float s_DeltaTime;
        internal static float s_TimeScale = 1f;
        // Unscaled simulated seconds, for WaitForSecondsRealtime.
        internal static float s_RealTime;

        /// <summary>Simulated seconds since the start (1/30 s a frame).</summary>
        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Engine.AddLog("[Log] " + Text(message)); }
        public static void LogError(object message) { Engine.AddLog("[Error] " + Text(message)); }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6,
        Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13,
        French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20,
        Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
    }

    public static class Application
    {
        static string s_DataPath;

        /// <summary>The StreamingAssets folder beside the build output.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>
        /// The folder named by the environment variable GAME_DATA_DIR, by default "data" under the
        /// current directory; created if missing. The save file and PlayerPrefs live there.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(dir)) dir = "data";
                    s_DataPath = Path.GetFullPath(dir);
                }
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
        }

        /// <summary>Always English, so that runs do not depend on the machine's settings.</summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static bool runInBackground { get; set; }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    /// <summary>Integer preferences, written through to "PlayerPrefs.txt" in the data folder (key TAB value a line).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Ints;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Ints
        {
            get
            {
                if (s_Ints == null)
                {
                    s_Ints = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.LastIndexOf('\t');
                            int v;
                            if (tab > 0 && int.TryParse(line.Substring(tab + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                                s_Ints[line.Substring(0, tab)] = v;
                        }
                    }
                }
                return s_Ints;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in Ints) lines.Add(kv.Key + "\t" + kv.Value.ToString(CultureInfo.InvariantCulture));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    /// <summary>A non-public field that the serializer (JsonUtility, Instantiate) still keeps.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
