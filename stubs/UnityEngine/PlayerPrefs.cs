// Stands in for UnityEngine.PlayerPrefs: int, float and string values kept in one JSON file under PLAYERPREFS_DIR.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static Dictionary<string, object> values;
        static bool dirty;

        static PlayerPrefs()
        {
            Host.OnReset += () => { values = null; dirty = false; };
            Host.Quitting += () => { if (values != null) Save(); };
        }

        // The folder named by PLAYERPREFS_DIR, or ~/.unity-standin-prefs; read at each (re)load.
        internal static string FilePath
        {
            get
            {
                // Unity keeps prefs in a per-platform store, such as the registry on Windows or a
                // plist on macOS, named by company and product. Here the file name is fixed, so
                // every program pointed at the same folder shares one file.
                string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin-prefs");
                }
                return Path.Combine(dir, FileName);
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = Read(FilePath);
                }
                return values;
            }
        }

        static Dictionary<string, object> Read(string path)
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return result;
            }
            try
            {
                foreach (var pair in JObject.Parse(File.ReadAllText(path)))
                {
                    switch (pair.Value.Type)
                    {
                        case JTokenType.Integer: result[pair.Key] = (int)(long)pair.Value; break;
                        case JTokenType.Float: result[pair.Key] = (float)(double)pair.Value; break;
                        case JTokenType.String: result[pair.Key] = (string)pair.Value; break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return result;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            dirty = true;
        }

        static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                dirty = true;
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            dirty = true;
        }

        // Writes the values to the file (through a temporary file, so a crash never leaves half a file).
        public static void Save()
        {
            var data = Values;
            if (!dirty)
            {
                return;
            }
            string path = FilePath;
            var json = new JObject();
            foreach (var pair in data)
            {
                json[pair.Key] = JToken.FromObject(pair.Value);
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                string temp = path + ".tmp";
                File.WriteAllText(temp, json.ToString(Formatting.Indented));
                File.Move(temp, path, true);
                dirty = false;
            }
            catch (Exception e)
            {
                Debug.LogError("PlayerPrefs: could not write " + path + ": " + e.Message);
            }
        }
    }
}
