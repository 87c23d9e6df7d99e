// Part of the stand-in for the Unity engine: the application's folders, identity, opened URLs and quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        public static readonly List<string> OpenedUrls = new List<string>();

        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string identifier
        {
            get { return Assembly.GetEntryAssembly()?.GetName().Name ?? "Game"; }
        }

        internal static bool quitRequested;

        /// <summary>The host quits after the frame, as it does on its quit command.</summary>
        public static void Quit()
        {
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }

        internal static void Reset(string persistentDataPath)
        {
            dataPath = persistentDataPath;
            OpenedUrls.Clear();
            quitRequested = false;
        }
    }
}
