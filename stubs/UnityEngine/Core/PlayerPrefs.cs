// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): keys kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> s_Keys;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        static Dictionary<string, KeyValuePair<char, string>> Keys
        {
            get
            {
                if (s_Keys != null) return s_Keys;
                s_Keys = new Dictionary<string, KeyValuePair<char, string>>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length == 3) s_Keys[Uri.UnescapeDataString(p[1])] = new KeyValuePair<char, string>(p[0][0], Uri.UnescapeDataString(p[2]));
                    }
                return s_Keys;
            }
        }
        internal static void Reload() { s_Keys = null; }
        /// <summary>
        /// Every change is written to the file at once, while Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, char type, string value) { Keys[key] = new KeyValuePair<char, string>(type, value); Save(); }
        static string Get(string key, char type) { return Keys.TryGetValue(key, out var v) && v.Key == type ? v.Value : null; }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return Keys.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Keys.Remove(key)) Save(); }
        /// <summary>
        /// The now empty store is written to the file at once, while Unity waits for Save.
        /// </summary>
        public static void DeleteAll() { Keys.Clear(); Save(); }
        public static void Save()
        {
            File.WriteAllLines(FilePath, Keys.Select(k => k.Value.Key + "\t" + Uri.EscapeDataString(k.Key) + "\t" + Uri.EscapeDataString(k.Value.Value)));
        }
        // Stand-in only: every key with its value, for the host's `prefs` command.
        public static IEnumerable<KeyValuePair<string, string>> All { get { return Keys.OrderBy(k => k.Key, StringComparer.Ordinal).Select(k => new KeyValuePair<string, string>(k.Key, k.Value.Value)); } }
    }
}
