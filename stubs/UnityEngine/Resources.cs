// Part of the stand-in for the Unity engine: loading by Resources path from the program folder's Resources/.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".csv", ".txt", ".json" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            // Without a type, only text files are found here, whereas Unity returns the first
            // asset of any type at the path.
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        internal static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject))
            {
                return Prefabs.Load(path);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return Prefabs.Load(path)?.GetComponent(type);
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                return LoadText(path);
            }
            if (type == typeof(Sprite) || type == typeof(Material) || type == typeof(AudioClip))
            {
                // Any path gives an empty asset of the type, even one with no file behind it,
                // where Unity returns null for a missing asset.
                return Blank(Path.GetFileName(path), type);
            }
            return null;
        }

        static Object LoadText(string path)
        {
            if (cache.TryGetValue("text:" + path, out Object found))
            {
                return found;
            }
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(Folder, path + ext);
                if (File.Exists(file))
                {
                    TextAsset asset = new TextAsset(File.ReadAllText(file));
                    asset.name = Path.GetFileName(path);
                    cache["text:" + path] = asset;
                    return asset;
                }
            }
            return null;
        }

        internal static Object Blank(string name, Type type)
        {
            string key = type.Name + ":" + name;
            if (!cache.TryGetValue(key, out Object asset))
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                cache[key] = asset;
            }
            return asset;
        }

        internal static void Clear()
        {
            cache.Clear();
            Prefabs.Clear();
        }
    }
}
