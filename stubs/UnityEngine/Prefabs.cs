// Part of the stand-in for the Unity engine: prefab descriptions (Resources/<path>.json) turned into prefab templates (format: README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefabs
    {
        const int FillDepth = 2;
        static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
        static readonly HashSet<string> loading = new HashSet<string>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        sealed class Context
        {
            internal string path;
            internal GameObject root;
            internal readonly List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
            internal readonly HashSet<string> explicitNull = new HashSet<string>();
            internal readonly HashSet<Object> nested = new HashSet<Object>();
        }

        internal static void Clear()
        {
            cache.Clear();
        }

        /// <summary>
        /// Unity's Resources.Load returns null for an asset that is not there, and so does this
        /// method for a missing file. A description that fails to parse, or that includes itself,
        /// also gives null after an error is logged, and that result is not cached.
        /// </summary>
        internal static GameObject Load(string path)
        {
            if (cache.TryGetValue(path, out GameObject cached))
            {
                return cached;
            }
            string file = Path.Combine(Resources.Folder, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            if (!loading.Add(path))
            {
                Debug.LogError("Prefab " + path + " contains itself.");
                return null;
            }
            try
            {
                JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
                {
                    Context ctx = new Context { path = path };
                    ctx.root = Build(doc.RootElement, null, ctx);
                    foreach (KeyValuePair<Component, JsonElement> p in ctx.pending)
                    {
                        Apply(p.Key, p.Value, ctx);
                    }
                    Fill(ctx.root, 0, ctx);
                    cache[path] = ctx.root;
                    return ctx.root;
                }
            }
            catch (JsonException e)
            {
                Debug.LogError("Prefab " + path + ": " + e.Message);
                return null;
            }
            finally
            {
                loading.Remove(path);
            }
        }

        static string Str(JsonElement e, string key)
        {
            return e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        static GameObject Build(JsonElement e, Transform parent, Context ctx)
        {
            string prefab = Str(e, "prefab");
            GameObject go;
            if (prefab == null)
            {
                go = new GameObject(Str(e, "name") ?? "GameObject", true);
                if (parent != null)
                {
                    go.layer = parent.go.layer;
                    if (parent is RectTransform)
                    {
                        go.Add(typeof(RectTransform), false);
                    }
                }
            }
            else
            {
                GameObject template = Load(prefab);
                if (template == null)
                {
                    Debug.LogError("Prefab " + ctx.path + ": no prefab '" + prefab + "'");
                    template = new GameObject(Path.GetFileName(prefab), true);
                }
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                go = Cloner.Clone(template, map);
                // The nested prefab filled (or left null on purpose) its own fields already.
                ctx.nested.UnionWith(map.Values);
                go.name = Str(e, "name") ?? go.name;
            }
            if (parent != null)
            {
                go.tr.parentTr = parent;
                parent.children.Add(go.tr);
            }
            if (e.TryGetProperty("active", out JsonElement active))
            {
                go.SetActiveSilently(active.GetBoolean());
            }
            if (e.TryGetProperty("layer", out JsonElement layer))
            {
                go.layer = layer.GetInt32();
            }
            if (e.TryGetProperty("rect", out JsonElement rect))
            {
                go.Add(typeof(RectTransform), false);
                ApplyTransform(go.tr, rect);
            }
            if (e.TryGetProperty("transform", out JsonElement tr))
            {
                ApplyTransform(go.tr, tr);
            }
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                List<Component> claimed = new List<Component>();
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type type = FindType(Str(c, "type"));
                    if (type == null)
                    {
                        Debug.LogError("Prefab " + ctx.path + ": no type '" + Str(c, "type") + "'");
                        continue;
                    }
                    Component comp = go.components.Find(x => x.GetType() == type && Engine.IndexOfRef(claimed, x) < 0) ?? go.Add(type, false);
                    claimed.Add(comp);
                    ctx.pending.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.tr, ctx);
                }
            }
            return go;
        }

        static void ApplyTransform(Transform t, JsonElement e)
        {
            if (e.TryGetProperty("pos", out JsonElement pos))
            {
                t.localPos = Vec3(pos, 0f);
            }
            if (e.TryGetProperty("scale", out JsonElement scale))
            {
                t.localScl = Vec3(scale, 1f);
            }
            if (e.TryGetProperty("rot", out JsonElement rot))
            {
                Vector3 r = rot.ValueKind == JsonValueKind.Array ? Vec3(rot, 0f) : new Vector3(0f, 0f, rot.GetSingle());
                t.localRot = Quaternion.Euler(r.x, r.y, r.z);
            }
            if (t is RectTransform rt)
            {
                rt.size = e.TryGetProperty("size", out JsonElement size) ? (Vector2)Vec3(size, 0f) : rt.size;
                rt.min = e.TryGetProperty("anchorMin", out JsonElement min) ? (Vector2)Vec3(min, 0f) : rt.min;
                rt.max = e.TryGetProperty("anchorMax", out JsonElement max) ? (Vector2)Vec3(max, 0f) : rt.max;
                rt.pivotValue = e.TryGetProperty("pivot", out JsonElement pivot) ? (Vector2)Vec3(pivot, 0f) : rt.pivotValue;
            }
        }

        static Vector3 Vec3(JsonElement e, float z)
        {
            float[] a = new float[] { 0f, 0f, z };
            int i = 0;
            foreach (JsonElement v in e.EnumerateArray())
            {
                a[i++] = v.GetSingle();
            }
            return new Vector3(a[0], a[1], a[2]);
        }

        internal static Type FindType(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (types.TryGetValue(name, out Type found))
            {
                return found;
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = asm.GetType(name);
                if (found != null)
                {
                    types[name] = found;
                    return found;
                }
            }
            return null;
        }

        static void Apply(object target, JsonElement json, Context ctx)
        {
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (p.Name == "type")
                {
                    continue;
                }
                try
                {
                    if (!SetMember(target, p.Name, p.Value, ctx))
                    {
                        Debug.LogWarning("Prefab " + ctx.path + ": " + target.GetType().Name + " has no serialized field '" + p.Name + "'");
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Prefab " + ctx.path + ": " + target.GetType().Name + "." + p.Name + ": " + e.Message);
                }
            }
        }

        static bool SetMember(object target, string name, JsonElement value, Context ctx)
        {
            FieldInfo f = Serial.Fields(target.GetType()).Find(x => x.Name == name);
            if (f != null)
            {
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    UnityEventBase ev = (UnityEventBase)(f.GetValue(target) ?? Cloner.New(f.FieldType));
                    AddCalls(ev, value, ctx);
                    f.SetValue(target, ev);
                    return true;
                }
                f.SetValue(target, Convert(value, f.FieldType, ctx));
                if (value.ValueKind == JsonValueKind.Null && target is Component c)
                {
                    ctx.explicitNull.Add(c.id + ":" + name);
                }
                return true;
            }
            PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && typeof(UnityEventBase).IsAssignableFrom(p.PropertyType) && p.CanRead)
            {
                AddCalls((UnityEventBase)p.GetValue(target), value, ctx);
                return true;
            }
            if (p != null && p.CanWrite)
            {
                p.SetValue(target, Convert(value, p.PropertyType, ctx));
                return true;
            }
            return false;
        }

        static object Convert(JsonElement v, Type t, Context ctx)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            }
            if (t == typeof(bool))
            {
                return v.GetBoolean();
            }
            if (t.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            }
            if (t.IsPrimitive)
            {
                return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(Color))
            {
                return ParseColor(v);
            }
            if ((t == typeof(Vector2) || t == typeof(Vector3)) && v.ValueKind == JsonValueKind.Array)
            {
                Vector3 vec = Vec3(v, 0f);
                return t == typeof(Vector2) ? (object)(Vector2)vec : vec;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return Reference(v.GetString(), t, ctx);
            }
            if (t.IsArray || v.ValueKind == JsonValueKind.Array)
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                List<object> items = new List<object>();
                foreach (JsonElement x in v.EnumerateArray())
                {
                    items.Add(Convert(x, item, ctx));
                }
                IList list = t.IsArray ? Array.CreateInstance(item, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    if (t.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                return list;
            }
            object result = Cloner.New(t);
            foreach (JsonProperty p in v.EnumerateObject())
            {
                if (!SetMember(result, p.Name, p.Value, ctx))
                {
                    Debug.LogWarning("Prefab " + ctx.path + ": " + t.Name + " has no serialized field '" + p.Name + "'");
                }
            }
            return result;
        }

        static Color ParseColor(JsonElement v)
        {
            if (v.ValueKind == JsonValueKind.Array)
            {
                float[] a = { 1f, 1f, 1f, 1f };
                int i = 0;
                foreach (JsonElement x in v.EnumerateArray())
                {
                    a[i++] = x.GetSingle();
                }
                return new Color(a[0], a[1], a[2], a[3]);
            }
            string hex = v.GetString().TrimStart('#');
            Func<int, float> part = i => i + 2 <= hex.Length ? int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(part(0), part(2), part(4), part(6));
        }

        static GameObject Find(string path, Context ctx)
        {
            return path == "" ? ctx.root : ctx.root.tr.Find(path)?.go;
        }

        static Object Reference(string s, Type t, Context ctx)
        {
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
            {
                return Resources.Load(s, t);
            }
            GameObject target = Find(s, ctx) ?? Load(s);
            if (target == null)
            {
                Debug.LogError("Prefab " + ctx.path + ": no object or prefab '" + s + "'");
                return null;
            }
            Object found = t == typeof(GameObject) ? target : target.GetComponent(t);
            if (found == null)
            {
                Debug.LogError("Prefab " + ctx.path + ": '" + s + "' has no " + t.Name);
            }
            return found;
        }

        static void AddCalls(UnityEventBase ev, JsonElement v, Context ctx)
        {
            if (v.ValueKind == JsonValueKind.Object)
            {
                AddCall(ev, v, ctx);
                return;
            }
            foreach (JsonElement call in v.EnumerateArray())
            {
                AddCall(ev, call, ctx);
            }
        }

        static void AddCall(UnityEventBase ev, JsonElement call, Context ctx)
        {
            GameObject go = Find(Str(call, "target") ?? "", ctx);
            string component = Str(call, "component");
            Type type = FindType(component);
            Object target = component == null ? go : go == null || type == null ? null : go.GetComponent(type);
            if (target == null)
            {
                Debug.LogError("Prefab " + ctx.path + ": no listener target '" + Str(call, "target") + "' " + component);
                return;
            }
            PersistentCall pc = new PersistentCall { target = target, methodName = Str(call, "method") };
            if (call.TryGetProperty("arg", out JsonElement arg))
            {
                pc.hasArgument = true;
                pc.argument = arg.ValueKind == JsonValueKind.String ? arg.GetString() : arg.GetRawText();
            }
            ev.m_PersistentCalls.Add(pc);
        }

        /// <summary>
        /// Unity leaves an unassigned serialized object reference null, but this stub fills it.
        /// Each such field gets a placeholder unless it was set to null explicitly, is declared by
        /// an engine type, or sits on a Transform or on a component cloned from a nested prefab.
        /// Sprite, material and audio clip fields get a blank asset from Resources.Blank. A
        /// GameObject or concrete component field gets a new child named after the field, nested at
        /// most FillDepth (2) levels.
        /// </summary>
        static void Fill(GameObject go, int depth, Context ctx)
        {
            Transform[] children = go.tr.children.ToArray();
            foreach (Component c in go.components.ToArray())
            {
                if (c is Transform || ctx.nested.Contains(c))
                {
                    continue;
                }
                foreach (FieldInfo f in Serial.Fields(c.GetType()))
                {
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && !Serial.IsEngineType(f.DeclaringType)
                        && f.GetValue(c) == null && !ctx.explicitNull.Contains(c.id + ":" + f.Name))
                    {
                        object blank = Placeholder(go, c, f, depth, ctx);
                        if (blank != null)
                        {
                            f.SetValue(c, blank);
                        }
                    }
                }
            }
            foreach (Transform child in children)
            {
                Fill(child.go, depth, ctx);
            }
        }

        static object Placeholder(GameObject go, Component owner, FieldInfo f, int depth, Context ctx)
        {
            Type t = f.FieldType;
            if (t == typeof(Sprite) || t == typeof(Material) || t == typeof(AudioClip))
            {
                return Resources.Blank(f.Name, t);
            }
            bool component = typeof(Component).IsAssignableFrom(t);
            if ((!component && t != typeof(GameObject)) || depth >= FillDepth || t.IsAbstract || t.IsAssignableFrom(owner.GetType())
                || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
            {
                return null;
            }
            GameObject child = new GameObject(f.Name, true);
            child.layer = go.layer;
            child.tr.parentTr = go.tr;
            go.tr.children.Add(child.tr);
            if (go.tr is RectTransform)
            {
                child.Add(typeof(RectTransform), false);
            }
            Object result = component ? child.Add(t, false) : child;
            Fill(child, depth + 1, ctx);
            return result;
        }
    }
}
