// Part of the stand-in for the Unity engine: Instantiate, a deep copy of a GameObject hierarchy and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Only GameObjects and components can be copied here; Unity's Instantiate also
                // copies other objects, such as a Material, which throw NotImplementedException in
                // this stub.
                throw new NotImplementedException();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Clone(source, map);
            clone.name = source.name + "(Clone)";
            Vector3 position = source.tr.position;
            Quaternion rotation = source.tr.rotation;
            if (parent != null)
            {
                clone.tr.parentTr = parent;
                parent.children.Add(clone.tr);
            }
            if (parent == null || worldPositionStays)
            {
                clone.tr.position = position;
                clone.tr.rotation = rotation;
            }
            Enliven(clone);
            if (parent == null)
            {
                Engine.AddRoot(clone);
            }
            if (clone.activeInHierarchy)
            {
                Engine.ActiveChanged(clone, true);
            }
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = Build(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    foreach (FieldInfo f in Serial.Fields(pair.Key.GetType()))
                    {
                        f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map, 0));
                    }
                }
            }
            return clone;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.layer = src.layer;
            go.SetActiveSilently(src.activeSelf);
            if (src.tr is RectTransform srt)
            {
                RectTransform rt = (RectTransform)go.Add(typeof(RectTransform), false);
                rt.size = srt.size;
                rt.min = srt.min;
                rt.max = srt.max;
                rt.pivotValue = srt.pivotValue;
            }
            go.tr.localPos = src.tr.localPos;
            go.tr.localRot = src.tr.localRot;
            go.tr.localScl = src.tr.localScl;
            map[src] = go;
            map[src.tr] = go.tr;
            if (parent != null)
            {
                go.tr.parentTr = parent;
                parent.children.Add(go.tr);
            }
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in src.tr.children)
            {
                Build(child.go, go.tr, map);
            }
            return go;
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(Copy(item, map, depth));
                }
                return copy;
            }
            if (depth > 10)
            {
                return null;
            }
            object result = New(t);
            foreach (FieldInfo f in Serial.Fields(t))
            {
                f.SetValue(result, Copy(f.GetValue(value), map, depth + 1));
            }
            return result;
        }

        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void Enliven(GameObject go)
        {
            go.template = false;
            foreach (Component c in go.components)
            {
                if (!(c is Transform))
                {
                    Engine.Register(c);
                }
            }
            foreach (Transform child in go.tr.children)
            {
                Enliven(child.go);
            }
        }
    }
}
