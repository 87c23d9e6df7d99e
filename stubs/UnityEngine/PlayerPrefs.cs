// Part of the stand-in for the Unity engine: saved preferences, kept in prefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                        {
                            JsonElement root = doc.RootElement;
                            foreach (JsonProperty p in root.GetProperty("int").EnumerateObject())
                            {
                                values[p.Name] = p.Value.GetInt32();
                            }
                            foreach (JsonProperty p in root.GetProperty("float").EnumerateObject())
                            {
                                values[p.Name] = p.Value.GetSingle();
                            }
                            foreach (JsonProperty p in root.GetProperty("string").EnumerateObject())
                            {
                                values[p.Name] = p.Value.GetString();
                            }
                        }
                    }
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        /// <summary>
        /// Unity keeps preferences in a platform store, such as the registry on Windows or a plist
        /// on macOS. This stub writes the whole dictionary to prefs.json instead, grouped into
        /// "int", "float" and "string" objects, and any value that is neither int nor float goes
        /// under "string".
        /// </summary>
        public static void Save()
        {
            Dictionary<string, Dictionary<string, object>> file = new Dictionary<string, Dictionary<string, object>>
            {
                ["int"] = new Dictionary<string, object>(),
                ["float"] = new Dictionary<string, object>(),
                ["string"] = new Dictionary<string, object>()
            };
            foreach (KeyValuePair<string, object> kv in Values)
            {
                file[kv.Value is int ? "int" : kv.Value is float ? "float" : "string"][kv.Key] = kv.Value;
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }

        internal static void Reset()
        {
            values = null;
        }
    }
}
