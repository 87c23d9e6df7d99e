// Part of the stand-in for the Unity engine: mouse and key input as the host feeds it (one finger).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 position;
        static bool held;
        static bool pendingDown;
        static bool pendingUp;
        static bool down;
        static bool up;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return position; } }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is tracked, so any other button always gives false, whereas Unity also
            // reports buttons 1 and 2.
            return button == 0 && (held || down);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        internal static void HostDown(float x, float y)
        {
            position = new Vector3(x, y, 0f);
            held = true;
            pendingDown = true;
        }

        internal static void HostMove(float x, float y)
        {
            position = new Vector3(x, y, 0f);
        }

        internal static void HostUp()
        {
            held = false;
            pendingUp = true;
        }

        internal static void HostKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            keys.UnionWith(pendingKeys);
            pendingDown = pendingUp = false;
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held = pendingDown = pendingUp = false;
            pendingKeys.Clear();
            position = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Escape is defined here, while Unity's KeyCode names every key.
        /// </summary>
        Escape = 27
    }
}
