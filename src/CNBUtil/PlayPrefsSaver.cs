/*
 * Implements IDataSaver over PlayerPrefs, with a memory cache in front. Every save goes into both
 * the cache and PlayerPrefs, but only SaveAllToDisk calls PlayerPrefs.Save. Reads use the cache
 * when asked to, and a value read from PlayerPrefs is added to the cache. Types other than int,
 * float and bool are stored as invariant-culture strings and parsed back by type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace CNBUtil
{
    public class PlayPrefsSaver : IDataSaver
    {
        private Dictionary<string, object> _cache = new Dictionary<string, object>();

        public void SaveToCache<T>(string key, T value, bool useCache)
        {
            _cache[key] = value;
            // useCache has no effect when saving.
            WriteToPrefs(key, value);
        }

        public T GetValue<T>(string key, T defaultValue, bool useCache)
        {
            object value;
            if (useCache && _cache.TryGetValue(key, out value))
            {
                // The cast needs the cached value to be exactly of type T.
                return (T)value;
            }
            if (!PlayerPrefs.HasKey(key))
            {
                // The default is not cached or written, so the key exists only after a save.
                return defaultValue;
            }
            T result = ReadFromPrefs<T>(key);
            _cache[key] = result;
            return result;
        }

        public void SaveAllToDisk()
        {
            foreach (KeyValuePair<string, object> item in _cache)
            {
                WriteToPrefs(item.Key, item.Value);
            }
            PlayerPrefs.Save();
        }

        private static void WriteToPrefs(string key, object value)
        {
            if (value is int)
            {
                PlayerPrefs.SetInt(key, (int)value);
            }
            else if (value is float)
            {
                PlayerPrefs.SetFloat(key, (float)value);
            }
            else if (value is bool)
            {
                // A bool is stored as 1 or 0, which matches the != 0 test in ReadFromPrefs.
                PlayerPrefs.SetInt(key, (bool)value ? 1 : 0);
            }
            else
            {
                PlayerPrefs.SetString(key, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        private static T ReadFromPrefs<T>(string key)
        {
            Type type = typeof(T);
            if (type == typeof(int))
            {
                return (T)(object)PlayerPrefs.GetInt(key);
            }
            if (type == typeof(float))
            {
                return (T)(object)PlayerPrefs.GetFloat(key);
            }
            if (type == typeof(bool))
            {
                return (T)(object)(PlayerPrefs.GetInt(key) != 0);
            }
            if (type.IsEnum)
            {
                // Enums are written through Convert.ToString as their names and parsed back by
                // name.
                return (T)Enum.Parse(type, PlayerPrefs.GetString(key));
            }
            // For example, a double 0.5 is written as "0.5" in any locale and read back with the
            // same culture.
            return (T)Convert.ChangeType(PlayerPrefs.GetString(key), type, CultureInfo.InvariantCulture);
        }
    }
}
