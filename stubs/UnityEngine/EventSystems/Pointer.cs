// Part of the stand-in for the Unity engine: the event system's part for the one pointer: raycast, press, drag, release and click.
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Handles a single pointer: a press raycasts the topmost enabled raycast-target Graphic that
    /// no CanvasGroup above it blocks, and the nearest ancestor with an enabled EventTrigger,
    /// Button or Toggle gets down and up. That ancestor also gets the click when no drag took place
    /// and the release raycast finds the same handler. Drag handlers are found the same way up the
    /// parents.
    /// </summary>
    internal static class Pointer
    {
        static GameObject pressed;
        static GameObject dragTarget;
        static bool dragging;
        static Vector2 last;

        internal static void Reset()
        {
            pressed = dragTarget = null;
            dragging = false;
        }

        static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static bool Has<T>(GameObject go) where T : Behaviour
        {
            T c = go.GetComponent<T>();
            return c != null && c.enabled;
        }

        internal static GameObject Handler(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Has<EventTrigger>(t.gameObject) || Has<Button>(t.gameObject) || Has<Toggle>(t.gameObject))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        static GameObject DragTarget(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is IBeginDragHandler || c is IDragHandler || c is IEndDragHandler)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        static void Each<T>(GameObject go, Action<T> call)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is T h && c is Behaviour b && b.isActiveAndEnabled)
                {
                    Safely(() => call(h));
                }
            }
        }

        internal static bool Blocked(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The order of the nearest canvas above that overrides sorting: a higher one lies on top.</summary>
        static int SortingOrder(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.gameObject.GetComponent<Canvas>();
                if (canvas != null && canvas.overrideSorting)
                {
                    return canvas.sortingOrder;
                }
            }
            return 0;
        }

        static GameObject Raycast(Vector2 screen)
        {
            Vector3 world = Camera.ScreenToWorld(screen);
            GameObject hit = null;
            foreach (GameObject go in Engine.ActiveObjects())
            {
                Graphic g = go.GetComponent<Graphic>();
                if (go.transform is RectTransform rt && g != null && g.enabled && g.raycastTarget
                    && rt.rect.Contains(rt.InverseTransformPoint(world)) && !Blocked(go)
                    && (hit == null || SortingOrder(go) >= SortingOrder(hit)))
                {
                    hit = go;
                }
            }
            return hit;
        }

        internal static bool Covered(GameObject target, GameObject handler, Vector2 screen)
        {
            GameObject hit = Raycast(screen);
            for (Transform t = hit == null ? null : hit.transform; t != null; t = t.parent)
            {
                if (t == target.transform)
                {
                    return false;
                }
            }
            return hit != null && Handler(hit) != handler;
        }

        internal static void Trigger(GameObject handler, EventTriggerType id, BaseEventData data)
        {
            EventTrigger et = handler.GetComponent<EventTrigger>();
            if (et != null && et.enabled)
            {
                Safely(() => et.Run(id, data));
            }
        }

        internal static bool Click(GameObject handler, PointerEventData data)
        {
            bool acted = false;
            Trigger(handler, EventTriggerType.PointerClick, data);
            Button button = handler.GetComponent<Button>();
            Toggle toggle = handler.GetComponent<Toggle>();
            if (button == null && toggle == null)
            {
                acted = true;
            }
            if (button != null && button.IsInteractable())
            {
                Safely(() => button.onClick.Invoke());
                acted = true;
            }
            if (toggle != null && toggle.IsInteractable())
            {
                // As Unity's: a click flips it, but one of a group (which allows no switch-off) stays on.
                Safely(() => toggle.isOn = !toggle.isOn || toggle.group != null);
                acted = true;
            }
            return acted;
        }

        internal static void Down(Vector2 position)
        {
            last = position;
            dragging = false;
            pressed = Raycast(position);
            dragTarget = pressed == null ? null : DragTarget(pressed);
            GameObject handler = pressed == null ? null : Handler(pressed);
            if (handler != null)
            {
                Trigger(handler, EventTriggerType.PointerDown, new PointerEventData(position, Vector2.zero));
            }
        }

        internal static void Move(Vector2 position)
        {
            Vector2 start = last;
            PointerEventData data = new PointerEventData(position, position - last);
            last = position;
            if (dragTarget == null || dragTarget.destroyed)
            {
                return;
            }
            // Unlike Unity, which begins a drag only once the pointer has moved past the event
            // system's drag threshold, any move after a press starts the drag here.
            if (!dragging)
            {
                dragging = true;
                PointerEventData begin = new PointerEventData(start, data.delta);
                Each<IBeginDragHandler>(dragTarget, h => h.OnBeginDrag(begin));
            }
            Each<IDragHandler>(dragTarget, h => h.OnDrag(data));
        }

        internal static void Up()
        {
            PointerEventData data = new PointerEventData(last, Vector2.zero);
            if (dragging && dragTarget != null && !dragTarget.destroyed)
            {
                Each<IEndDragHandler>(dragTarget, h => h.OnEndDrag(data));
            }
            GameObject handler = pressed == null || pressed.destroyed ? null : Handler(pressed);
            if (handler != null)
            {
                Trigger(handler, EventTriggerType.PointerUp, data);
                GameObject hit = dragging ? null : Raycast(last);
                if (hit != null && Handler(hit) == handler)
                {
                    Click(handler, data);
                }
            }
            Reset();
        }
    }
}
