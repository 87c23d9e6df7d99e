// Part of the stand-in for the Unity engine: mouse, touch and key input as the host feeds it (one finger).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 position;
        static Vector2 pendingDelta;
        static Vector2 delta;
        static bool held;
        static bool pendingDown;
        static bool pendingUp;
        static bool pendingMoved;
        static bool down;
        static bool up;
        static bool moved;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return position; } }

        public static bool GetMouseButton(int button)
        {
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

        public static int touchCount { get { return held || down || up ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch(position, delta, phase);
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
            pendingDelta += new Vector2(x - position.x, y - position.y);
            position = new Vector3(x, y, 0f);
            pendingMoved = true;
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
            moved = pendingMoved;
            delta = pendingDelta;
            keys.UnionWith(pendingKeys);
            pendingDown = pendingUp = pendingMoved = false;
            pendingDelta = Vector2.zero;
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            down = up = moved = false;
            delta = Vector2.zero;
            keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held = pendingDown = pendingUp = pendingMoved = false;
            pendingDelta = Vector2.zero;
            pendingKeys.Clear();
            position = Vector3.zero;
        }
    }

    public struct Touch
    {
        internal Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            fingerId = 0;
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
        }

        public int fingerId { get; }
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
