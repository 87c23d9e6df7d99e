// Part of the stand-in for the Unity engine: the scene, messages found by reflection, destroys and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the engine's internal side, which has no public Unity class: it keeps the scene roots
    /// and the registered behaviours, colliders and bodies, and finds message methods by
    /// reflection, caching misses too. It walks each type's own methods up to MonoBehaviour and
    /// takes the first instance method with that name and at most one parameter. Each frame runs
    /// Start calls, fixed steps with physics, Update, Invokes, coroutines, host frame systems,
    /// LateUpdate, end-of-frame coroutines, queued destroys and then a pending scene load.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Action> frameSystems = new List<Action>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static bool inFrame;
        internal static string pendingScene;

        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            return list.FindIndex(x => ReferenceEquals(x, item));
        }

        internal static void AddRoot(GameObject go)
        {
            if (IndexOfRef(roots, go) < 0)
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            int i = IndexOfRef(roots, go);
            if (i >= 0)
            {
                roots.RemoveAt(i);
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            else if (c is Collider2D col)
            {
                colliders.Add(col);
            }
            else if (c is Rigidbody2D rb)
            {
                bodies.Add(rb);
            }
        }

        internal static List<GameObject> ActiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                AddActive(root, list);
            }
            return list;
        }

        static void AddActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.tr.children)
            {
                AddActive(child.go, list);
            }
        }

        internal static string PathOf(GameObject go)
        {
            Transform p = go.tr.parentTr;
            return p == null ? go.name : PathOf(p.go) + "/" + go.name;
        }

        internal static bool Matches(GameObject go, string name)
        {
            if (go.name == name)
            {
                return true;
            }
            if (name.IndexOf('/') < 0)
            {
                return false;
            }
            string path = PathOf(go);
            return name[0] == '/' ? path == name.Substring(1) : path == name || path.EndsWith("/" + name);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!messages.TryGetValue(type, out Dictionary<string, MethodInfo> byName))
            {
                messages[type] = byName = new Dictionary<string, MethodInfo>();
            }
            if (byName.TryGetValue(name, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            byName[name] = found;
            return found;
        }

        internal static bool Send(MonoBehaviour mb, string message, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null)
            {
                return false;
            }
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && mb.go.activeInHierarchy)
                {
                    Coroutines.Start(mb, e);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", null);
            }
            if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                Send(mb, "OnEnable", null);
            }
        }

        internal static void ActiveChanged(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed)
                {
                    continue;
                }
                if (on)
                {
                    if (!go.activeInHierarchy)
                    {
                        return;
                    }
                    Wake(mb);
                }
                else
                {
                    if (mb.awoken && mb.enabled)
                    {
                        Send(mb, "OnDisable", null);
                    }
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                if (child.go.activeSelf && !child.go.destroyed)
                {
                    ActiveChanged(child.go, on);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.tr.children)
            {
                Gather(child.go, all);
            }
        }

        static void DestroyObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Gather(go, all);
            List<GameObject> active = all.FindAll(o => o.activeInHierarchy);
            foreach (GameObject o in active)
            {
                foreach (Component c in o.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed)
                    {
                        Send(mb, "OnDisable", null);
                    }
                }
            }
            foreach (GameObject o in all)
            {
                foreach (Component c in o.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && Under(o, go))
                    {
                        Send(mb, "OnDestroy", null);
                    }
                }
            }
            go.tr.Detach();
            // A child that an OnDestroy moved out of the hierarchy (back to a pool) is not destroyed with it.
            all.RemoveAll(o => !Under(o, go));
            foreach (GameObject o in all)
            {
                o.destroyed = true;
                foreach (Component c in o.components)
                {
                    c.destroyed = true;
                }
            }
        }

        static bool Under(GameObject o, GameObject root)
        {
            Transform t = o.tr;
            while (t != null && t != root.tr)
            {
                t = t.parentTr;
            }
            return t != null;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && mb.go.activeInHierarchy)
                {
                    Send(mb, "OnDisable", null);
                }
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy", null);
                }
            }
            int i = IndexOfRef(c.go.components, c);
            if (i >= 0)
            {
                c.go.components.RemoveAt(i);
            }
            c.destroyed = true;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start", null);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled && FindMethod(mb.GetType(), message) != null)
                {
                    Send(mb, message, null);
                }
            }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    Send(mb, message, arg);
                }
            }
        }

        internal static void Frame()
        {
            inFrame = true;
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            while (Time.NextFixedStep())
            {
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            Invokes.Run();
            Coroutines.Run(false);
            // Host frame systems are an addition with no Unity counterpart; they run after
            // Update's coroutines and before LateUpdate, and one that throws is logged without
            // stopping the others.
            foreach (Action system in frameSystems.ToArray())
            {
                try
                {
                    system();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Broadcast("LateUpdate");
            Coroutines.Run(true);
            // Queued destroys happen here, after the end-of-frame coroutines, whereas Unity
            // destroys objects after the Update loop and before rendering, so before
            // WaitForEndOfFrame resumes.
            RunDestroys();
            inFrame = false;
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                SceneManager.LoadNow(scene);
            }
            Input.EndFrame();
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(d => d.Value <= Time.time + Time.Epsilon);
                if (due.Count == 0)
                {
                    return;
                }
                destroyQueue.RemoveAll(d => d.Value <= Time.time + Time.Epsilon);
                foreach (KeyValuePair<Object, float> d in due)
                {
                    DestroyNow(d.Key);
                }
            }
        }

        internal static void DestroyScene(bool keepDontDestroy)
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!keepDontDestroy || !root.dontDestroy)
                {
                    DestroyNow(root);
                }
            }
        }

        internal static void Reset()
        {
            for (int pass = 0; pass < 3 && roots.Count > 0; pass++)
            {
                DestroyScene(false);
            }
            destroyQueue.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Resources.Clear();
            pendingScene = null;
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            Physics2D.Clear();
        }
    }
}
