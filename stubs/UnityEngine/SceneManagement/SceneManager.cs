// Part of the stand-in for the Unity engine: scenes are built by code that the start registers under the scene's name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        public static void LoadScene(string sceneName)
        {
            if (Engine.inFrame)
            {
                Engine.pendingScene = sceneName;
            }
            else
            {
                LoadNow(sceneName);
            }
        }

        internal static void LoadNow(string sceneName)
        {
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.DestroyScene(true);
            build();
        }
    }
}
