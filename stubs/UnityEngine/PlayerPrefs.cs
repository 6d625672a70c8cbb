// Stand-in for Unity's UnityEngine.PlayerPrefs (the engine is not here); only what src/ calls.
// Kept in the file PlayerPrefs.txt under Application.persistentDataPath; Save (and the player's quit) writes it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        // type <tab> key (base64) <tab> value (base64)
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Decode(p[1]), v = Decode(p[2]);
                        if (p[0] == "i") s_Values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                        else if (p[0] == "f") s_Values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                        else s_Values[key] = v;
                    }
                return s_Values;
            }
        }

        static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
        static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            if (s_Values == null) return;
            var sb = new StringBuilder();
            foreach (var kv in s_Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Encode(kv.Key)).Append('\t').Append(Encode(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
    }
}
