// Part of the stand-in for the Unity engine: the host's handle on it (a stand-in addition, not Unity API): frames, input, reset and the text screen.
using System;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Gives the host, which has no Unity counterpart, a way to drive the engine: it runs frames,
    /// feeds touches and keys to both Input and the pointer event system, sends focus and pause
    /// messages to each awoken behaviour on an active object, and prints the active hierarchy as
    /// indented text. That text holds only objects that lie on the screen or have such an object
    /// below them, with labels, sprites, fill, collider positions in pixels and the state of
    /// buttons and toggles.
    /// </summary>
    public static class EngineHost
    {
        public const float FrameStep = 1f / 60f;

        public static event Action Resetting;

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>Application.Quit was called: the host ends.</summary>
        public static bool QuitRequested
        {
            get { return Application.quitRequested; }
        }

        /// <summary>As Unity quits: OnApplicationQuit to all, every object destroyed (OnDestroy), PlayerPrefs saved.</summary>
        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit", null);
            Engine.DestroyScene(false);
            PlayerPrefs.Save();
        }

        public static void RunSeconds(float seconds)
        {
            // The small subtraction keeps float error from adding a frame: one second is about 60
            // steps, minus 0.001 is just under 60, so Ceiling gives 60 frames even when the
            // division lands a hair above 60.
            RunFrames((int)Math.Ceiling(seconds / FrameStep - 0.001f));
        }

        public static void AddFrameSystem(Action tick)
        {
            Engine.frameSystems.Add(tick);
        }

        public static void Reset(string persistentDataPath)
        {
            Engine.Reset();
            Resetting?.Invoke();
            Time.Reset();
            Input.Reset();
            Pointer.Reset();
            PlayerPrefs.Reset();
            Application.Reset(persistentDataPath);
            Random.Reset();
        }

        public static bool Click(string name)
        {
            GameObject target = null;
            // When several active objects match, the last one in depth-first hierarchy order is
            // clicked.
            foreach (GameObject go in Engine.ActiveObjects())
            {
                if (Engine.Matches(go, name))
                {
                    target = go;
                }
            }
            GameObject handler = target == null || Pointer.Blocked(target) ? null : Pointer.Handler(target);
            Vector2 screen = handler == null ? Vector2.zero : (Vector2)Camera.main.WorldToScreenPoint(target.transform.position);
            // As a finger: what is off the screen or covered by another view can't be clicked.
            if (handler == null || screen.x < 0f || screen.y < 0f || screen.x > UnityEngine.Screen.width || screen.y > UnityEngine.Screen.height
                || Pointer.Covered(target, handler, screen))
            {
                return false;
            }
            PointerEventData data = new PointerEventData(screen, Vector2.zero);
            Pointer.Trigger(handler, EventTriggerType.PointerDown, data);
            Pointer.Trigger(handler, EventTriggerType.PointerUp, data);
            return Pointer.Click(handler, data);
        }

        public static void Touch(float x, float y)
        {
            Input.HostDown(x, y);
            Pointer.Down(new Vector2(x, y));
        }

        public static void Drag(float x, float y)
        {
            Input.HostMove(x, y);
            Pointer.Move(new Vector2(x, y));
        }

        public static void Release()
        {
            Input.HostUp();
            Pointer.Up();
        }

        public static void Key(KeyCode key)
        {
            Input.HostKey(key);
        }

        public static void Pause()
        {
            Engine.SendToAll("OnApplicationFocus", false);
            Engine.SendToAll("OnApplicationPause", true);
        }

        public static void Resume()
        {
            Engine.SendToAll("OnApplicationPause", false);
            Engine.SendToAll("OnApplicationFocus", true);
        }

        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Engine.roots.ToArray())
            {
                Dump(root, 0, sb);
            }
            return sb.ToString();
        }

        /// <summary>An object is shown when it, or something below it, lies on the screen.</summary>
        static bool Dump(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            StringBuilder below = new StringBuilder();
            bool shown = false;
            foreach (Transform child in go.transform.children.ToArray())
            {
                shown |= Dump(child.gameObject, depth + 1, below);
            }
            if (!shown && !OnScreen(go.transform))
            {
                return false;
            }
            sb.Append(' ', depth * 2).Append(go.name);
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            }
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null)
            {
                sb.Append(" <").Append(image.sprite.name);
                if (image.fillAmount < 1f)
                {
                    sb.Append(' ').Append(Mathf.RoundToInt(image.fillAmount * 100f)).Append('%');
                }
                sb.Append('>');
            }
            // Where a body that collides is on the screen and how big it is, in pixels.
            if (go.GetComponent<Collider2D>() != null)
            {
                Vector3 at = Camera.main.WorldToScreenPoint(go.transform.position);
                sb.Append(" @").Append(Mathf.RoundToInt(at.x)).Append(',').Append(Mathf.RoundToInt(at.y));
                if (go.transform is RectTransform rt)
                {
                    Vector3 size = Camera.main.WorldToScreenPoint(Vector3.Scale(rt.rect.size, go.transform.lossyScale)) - Camera.main.WorldToScreenPoint(Vector3.zero);
                    sb.Append(' ').Append(Mathf.RoundToInt(Mathf.Abs(size.x))).Append('x').Append(Mathf.RoundToInt(Mathf.Abs(size.y)));
                }
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                sb.Append(button.IsInteractable() ? " [Button]" : " [Button] (disabled)");
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                sb.Append(toggle.isOn ? " [Toggle on]" : " [Toggle off]");
            }
            sb.Append('\n').Append(below);
            return true;
        }

        static bool OnScreen(Transform transform)
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null)
            {
                return true;
            }
            Rect r = rt.rect;
            Vector3 a = Camera.main.WorldToScreenPoint(rt.TransformPoint(new Vector3(r.x, r.y)));
            Vector3 b = Camera.main.WorldToScreenPoint(rt.TransformPoint(new Vector3(r.x + r.width, r.y + r.height)));
            return Mathf.Max(a.x, b.x) > 0f && Mathf.Min(a.x, b.x) < UnityEngine.Screen.width
                && Mathf.Max(a.y, b.y) > 0f && Mathf.Min(a.y, b.y) < UnityEngine.Screen.height;
        }
    }
}
