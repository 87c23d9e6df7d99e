using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
    /// <summary>
    /// Opens views by name: the name is the Resources path of the view's prefab, instantiated under
    /// the layer object "Window(Normal)" (layer 10) or "Window(layer)". One view per name is open.
    /// </summary>
    public static class WindowManager
    {
        internal static readonly Dictionary<string, GameObject> Views = new Dictionary<string, GameObject>();

        internal static string LayerName(int layer)
        {
            return layer == 10 ? "Window(Normal)" : "Window(" + layer + ")";
        }

        public static GameObject ShowView(string name, int layer = 10)
        {
            GameObject view;
            if (Views.TryGetValue(name, out view) && view)
            {
                view.transform.SetAsLastSibling();
                return view;
            }
            GameObject prefab = AssetUtils.GetView(name);
            view = Object.Instantiate(prefab, GameObject.Find(LayerName(layer)).transform);
            view.name = prefab.name;
            Views[name] = view;
            return view;
        }

        public static void CloseView(string name)
        {
            GameObject view;
            // A name that is not open closes the open view whose object is named as its last part.
            foreach (KeyValuePair<string, GameObject> open in Views)
            {
                if (!Views.ContainsKey(name) && open.Value && open.Value.name == name.Substring(name.LastIndexOf('/') + 1))
                {
                    name = open.Key;
                }
            }
            if (Views.TryGetValue(name, out view))
            {
                Views.Remove(name);
                if (view)
                {
                    Object.Destroy(view);
                }
            }
        }

        public static void CloseWindow(string name)
        {
            CloseView(name);
        }

        public static bool GetView(string name)
        {
            GameObject view;
            return Views.TryGetValue(name, out view) && view;
        }

        public static Vector2 GetDesignResolution()
        {
            return new Vector2(1080f, 1920f);
        }
    }
}
