// Part of the stand-in for the Unity engine: position, rotation, scale and the parent/child tree.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTr; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here, whereas
            // Unity throws a UnityException.
            return children[index];
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value.Normalized(); }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.ToEuler(); }
            set { localRot = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
            set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
            set { localRot = (parentTr == null ? value : parentTr.rotation.Inverse() * value).Normalized(); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.ToEuler(); }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        internal Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and ignores rotation, whereas Unity derives
            // lossyScale from the world matrix, so a rotated child of an unevenly scaled parent
            // gets other values.
            get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = localPos + Quaternion.Rotate(localRot, Vector3.Scale(localScl, position));
            return parentTr == null ? p : parentTr.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = parentTr == null ? position : parentTr.InverseTransformPoint(position);
            p = Quaternion.Rotate(localRot.Inverse(), p - localPos);
            return new Vector3(Divide(p.x, localScl.x), Divide(p.y, localScl.y), Divide(p.z, localScl.z));
        }

        static float Divide(float v, float s)
        {
            return s == 0f ? 0f : v / s;
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self)
            {
                localRotation = localRot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 forward = worldPosition - position;
            if (forward.magnitude > 1e-5f)
            {
                rotation = Quaternion.LookRotation(forward, Vector3.up);
            }
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == parentTr)
            {
                return;
            }
            for (Transform p = parent; p != null; p = p.parentTr)
            {
                if (p == this)
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself.");
                    return;
                }
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            bool was = go.activeInHierarchy;
            Detach();
            parentTr = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (!go.template && !go.hidden)
            {
                Engine.AddRoot(go);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                localScl = new Vector3(Divide(ws.x, ps.x), Divide(ws.y, ps.y), Divide(ws.z, ps.z));
            }
            if (was != go.activeInHierarchy)
            {
                Engine.ActiveChanged(go, !was);
            }
        }

        internal void Detach()
        {
            if (parentTr != null)
            {
                parentTr.children.RemoveAt(Engine.IndexOfRef(parentTr.children, this));
                parentTr = null;
            }
            else
            {
                Engine.RemoveRoot(go);
            }
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = parentTr?.children;
            // An object with no parent keeps its place here, whereas Unity also reorders root
            // objects in the scene.
            if (list == null)
            {
                return;
            }
            list.RemoveAt(Engine.IndexOfRef(list, this));
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        internal void ReplaceWith(Transform t)
        {
            t.localPos = localPos;
            t.localRot = localRot;
            t.localScl = localScl;
            t.parentTr = parentTr;
            if (parentTr != null)
            {
                parentTr.children[Engine.IndexOfRef(parentTr.children, this)] = t;
            }
            t.children.AddRange(children);
            foreach (Transform c in children)
            {
                c.parentTr = t;
            }
            t.go = go;
            go.components[Engine.IndexOfRef(go.components, this)] = t;
            go.tr = t;
            destroyed = true;
        }
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }
}
