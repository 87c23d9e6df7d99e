// Part of the stand-in for the Unity engine: an object in the scene that holds components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool template;
        internal bool hidden;
        internal bool dontDestroy;
        bool activeSelfValue = true;
        int layerValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
            Engine.AddRoot(this);
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            this.template = template;
            tr = new Transform();
            Attach(tr);
        }

        public Transform transform { get { return tr; } }

        public GameObject gameObject { get { return this; } }

        public int layer
        {
            get { return layerValue; }
            // Any int is stored here, unlike Unity, which logs an error for a layer outside 0 to
            // 31.
            set { layerValue = value; }
        }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && !template && !hidden && !destroyed && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy)
            {
                Engine.ActiveChanged(this, !was);
            }
        }

        internal void SetActiveSilently(bool value)
        {
            activeSelfValue = value;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.ActiveObjects())
            {
                if (Engine.Matches(go, name))
                {
                    return go;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Add(typeof(T), true);
        }

        internal Component Add(Type type, bool messages)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    Add(req.m_Type0, messages);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform))
                {
                    tr.ReplaceWith(new RectTransform());
                }
                return tr;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!template && !hidden)
            {
                Engine.Register(c);
            }
            if (messages && c is MonoBehaviour mb && activeInHierarchy)
            {
                Engine.Wake(mb);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in tr.children)
            {
                child.go.Collect(list, includeInactive);
            }
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    received |= Engine.Send(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
