// Stand-in for the Unity engine (UnityEngine.dll): PlayerPrefs, kept in the file persistentDataPath/PlayerPrefs.txt
// (one "type<TAB>key<TAB>value" line each, with tabs, newlines and backslashes escaped), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed partial class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public sealed partial class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static readonly object s_Lock = new object();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                var d = new Dictionary<string, object>();
                string path = FilePath;
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        if (p[0] == "i") d[key] = int.Parse(v, CultureInfo.InvariantCulture);
                        else if (p[0] == "f") d[key] = float.Parse(v, CultureInfo.InvariantCulture);
                        else d[key] = v;
                    }
                s_Values = d;
                return d;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            // Writes the whole file on every change; Unity instead keeps changes in memory and
            // writes them to disk only on Save or when the application quits.
            lock (s_Lock) { Values[key] = value; Write(); }
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            lock (s_Lock) return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            lock (s_Lock) return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            lock (s_Lock) return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            // Like Set, this rewrites the file at once rather than waiting for Save as Unity does.
            lock (s_Lock) { if (Values.Remove(key)) Write(); }
        }

        public static void DeleteAll()
        {
            lock (s_Lock) { Values.Clear(); Write(); }
        }

        /// <summary>
        /// Since every change is already written, this only rewrites the file with the same
        /// content.
        /// </summary>
        public static void Save() { lock (s_Lock) Write(); }

        /// <summary>Forgets the values read (the file is read again when next asked).</summary>
        internal static void ResetCache() { lock (s_Lock) s_Values = null; }
    }
}
