// Stand-in for UnityEngine's PlayerPrefs (engine, not rebuilt): kept in memory, written to PlayerPrefs.txt under
// Application.persistentDataPath by Save(), read back by Engine.Reset (and when the data path is set).
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static SortedDictionary<string, object> s_values = new SortedDictionary<string, object>();
        static string FilePath => Path.Combine(Engine.DataPath, "PlayerPrefs.txt");
        static readonly CultureInfo s_inv = CultureInfo.InvariantCulture;

        // One line a key: key, tab, i/s, tab, value (text escaped for tabs and new lines).
        internal static void Load()
        {
            s_values = new SortedDictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                string v = Unescape(p[2]);
                if (p[1] == "i") s_values[p[0]] = int.Parse(v, s_inv);
                else s_values[p[0]] = v;
            }
        }

        /// <summary>
        /// Writes a text file under Engine.DataPath instead of Unity's per-platform store; values
        /// set but not yet saved are lost when Load runs, since Load starts from an empty
        /// dictionary.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            var lines = new List<string>();
            foreach (var kv in s_values)
            {
                string t = kv.Value is int ? "i" : "s";
                lines.Add(kv.Key + "\t" + t + "\t" + Escape(string.Format(s_inv, "{0}", kv.Value)));
            }
            File.WriteAllLines(FilePath, lines);
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        public static void SetInt(string key, int value) { s_values[key] = value; }
        public static void SetString(string key, string value) { s_values[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) => s_values.ContainsKey(key);
    }
}
