// Part of the stand-in for the Unity engine: plain 2D physics, one step each fixed time step (gravity, velocity, overlaps, collision messages, push-out with reflection).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Physics2D
    {
        const float ContactOffset = 0.01f;
        static Vector2 g = new Vector2(0f, -9.81f);
        static bool[,] ignore;
        static Dictionary<long, Shape[]> contacts = new Dictionary<long, Shape[]>();

        sealed class Shape
        {
            internal Collider2D col;
            internal Rigidbody2D body;
            internal bool dynamic;
            internal bool full;
            internal Vector2 c;
            internal float r;
            internal Vector2 half;
            internal Vector2 u;
            internal Vector2 v;
            internal float minX;
            internal float maxX;
            internal float minY;
            internal float maxY;
        }

        public static Vector2 gravity
        {
            get { return g; }
            set { g = value; }
        }

        internal static void Clear()
        {
            contacts.Clear();
        }

        static bool Collide(int a, int b)
        {
            if (ignore == null)
            {
                ignore = new bool[32, 32];
                string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Physics2DSettings.json");
                if (File.Exists(file))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                    {
                        foreach (JsonElement pair in doc.RootElement.GetProperty("ignore").EnumerateArray())
                        {
                            int x = pair[0].GetInt32();
                            int y = pair[1].GetInt32();
                            ignore[x, y] = ignore[y, x] = true;
                        }
                    }
                }
            }
            return !ignore[a & 31, b & 31];
        }

        static Shape ShapeOf(Collider2D col)
        {
            Shape s = new Shape { col = col, body = col.Body, c = col.Center, r = -1f };
            s.dynamic = s.body != null && s.body.bodyType == RigidbodyType2D.Dynamic;
            // A kinematic body with full contacts also meets static and kinematic colliders (messages only).
            s.full = s.body != null && s.body.bodyType == RigidbodyType2D.Kinematic && s.body.useFullKinematicContacts;
            float angle = col.transform.eulerAngles.z * Mathf.Deg2Rad;
            s.u = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            s.v = new Vector2(-s.u.y, s.u.x);
            Vector2 extent;
            if (col is CircleCollider2D circle)
            {
                s.r = circle.WorldRadius;
                extent = new Vector2(s.r, s.r);
            }
            else
            {
                s.half = ((BoxCollider2D)col).HalfExtents;
                extent = new Vector2(Mathf.Abs(s.u.x) * s.half.x + Mathf.Abs(s.v.x) * s.half.y, Mathf.Abs(s.u.y) * s.half.x + Mathf.Abs(s.v.y) * s.half.y);
            }
            s.minX = s.c.x - extent.x - ContactOffset;
            s.maxX = s.c.x + extent.x + ContactOffset;
            s.minY = s.c.y - extent.y - ContactOffset;
            s.maxY = s.c.y + extent.y + ContactOffset;
            return s;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Engine.bodies.ToArray())
            {
                if (rb.Moves)
                {
                    rb.Move(dt);
                }
            }
            List<Shape> shapes = new List<Shape>();
            foreach (Collider2D col in Engine.colliders.ToArray())
            {
                // Only circle and box colliders take part, so Unity's other 2D collider kinds,
                // such as polygon and edge, neither collide nor get messages in this stub.
                if (col.isActiveAndEnabled && (col is CircleCollider2D || col is BoxCollider2D))
                {
                    shapes.Add(ShapeOf(col));
                }
            }
            shapes.Sort((x, y) => x.minX.CompareTo(y.minX));
            Dictionary<long, Shape[]> now = new Dictionary<long, Shape[]>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count && shapes[j].minX <= a.maxX; j++)
                {
                    Shape b = shapes[j];
                    if ((!a.dynamic && !b.dynamic && !a.full && !b.full) || (a.body != null && a.body == b.body) || b.minY > a.maxY || b.maxY < a.minY
                        || !Collide(a.col.gameObject.layer, b.col.gameObject.layer) || !Overlap(a, b, out Vector2 n, out float depth))
                    {
                        continue;
                    }
                    long key = a.col.id < b.col.id ? ((long)a.col.id << 32) | (uint)b.col.id : ((long)b.col.id << 32) | (uint)a.col.id;
                    now[key] = new[] { a, b };
                    // Two dynamic bodies that meet get messages but are not pushed apart, unlike
                    // Unity, which also separates dynamic bodies from each other.
                    if (a.dynamic && !b.dynamic)
                    {
                        PushOut(a.body, n * -1f, depth);
                    }
                    else if (b.dynamic && !a.dynamic)
                    {
                        PushOut(b.body, n, depth);
                    }
                }
            }
            Dictionary<long, Shape[]> before = contacts;
            contacts = now;
            // Only enter and exit messages are sent, so there is no OnCollisionStay2D for pairs
            // that stay in contact and no OnTrigger message, unlike Unity.
            foreach (KeyValuePair<long, Shape[]> pair in now)
            {
                if (!before.ContainsKey(pair.Key))
                {
                    Notify(pair.Value[0].col, pair.Value[1].col, "OnCollisionEnter2D");
                    Notify(pair.Value[1].col, pair.Value[0].col, "OnCollisionEnter2D");
                }
            }
            foreach (KeyValuePair<long, Shape[]> pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Notify(pair.Value[0].col, pair.Value[1].col, "OnCollisionExit2D");
                    Notify(pair.Value[1].col, pair.Value[0].col, "OnCollisionExit2D");
                }
            }
        }

        static void PushOut(Rigidbody2D body, Vector2 n, float depth)
        {
            if (depth > 0f)
            {
                body.position += n * depth;
            }
            float vn = Vector2.Dot(body.velocity, n);
            if (vn < 0f)
            {
                // The normal part of the velocity is mirrored, so every hit is a full bounce:
                // velocity (3, -4) against n = (0, 1) gives vn = -4 and leaves (3, 4), whereas
                // Unity with no bouncy material removes that part instead.
                body.velocity -= n * (2f * vn);
            }
        }

        static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            Collision2D collision = new Collision2D(other);
            Rigidbody2D body = self.Body;
            Send(self.gameObject, message, collision);
            if (body != null && body.gameObject != self.gameObject)
            {
                Send(body.gameObject, message, collision);
            }
        }

        static void Send(GameObject go, string message, Collision2D collision)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    Engine.Send(mb, message, collision);
                }
            }
        }

        static bool Overlap(Shape a, Shape b, out Vector2 n, out float depth)
        {
            if (a.r >= 0f && b.r >= 0f)
            {
                Vector2 d = b.c - a.c;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : Vector2.up;
                depth = a.r + b.r - dist;
                return depth > -ContactOffset;
            }
            if (a.r >= 0f || b.r >= 0f)
            {
                bool circleFirst = a.r >= 0f;
                bool hit = CircleBox(circleFirst ? a : b, circleFirst ? b : a, out n, out depth);
                n = circleFirst ? n * -1f : n;
                return hit;
            }
            return BoxBox(a, b, out n, out depth);
        }

        static bool CircleBox(Shape circle, Shape box, out Vector2 n, out float depth)
        {
            Vector2 p = circle.c - box.c;
            float lx = Vector2.Dot(p, box.u);
            float ly = Vector2.Dot(p, box.v);
            float cx = Mathf.Clamp(lx, -box.half.x, box.half.x);
            float cy = Mathf.Clamp(ly, -box.half.y, box.half.y);
            Vector2 local;
            if (cx == lx && cy == ly)
            {
                float dx = box.half.x - Mathf.Abs(lx);
                float dy = box.half.y - Mathf.Abs(ly);
                local = dx < dy ? new Vector2(lx < 0f ? -1f : 1f, 0f) : new Vector2(0f, ly < 0f ? -1f : 1f);
                depth = Mathf.Min(dx, dy) + circle.r;
            }
            else
            {
                Vector2 diff = new Vector2(lx - cx, ly - cy);
                float dist = diff.magnitude;
                local = diff / dist;
                depth = circle.r - dist;
            }
            n = box.u * local.x + box.v * local.y;
            return depth > -ContactOffset;
        }

        static bool BoxBox(Shape a, Shape b, out Vector2 n, out float depth)
        {
            Vector2 d = b.c - a.c;
            n = Vector2.up;
            depth = float.MaxValue;
            foreach (Vector2 axis in new[] { a.u, a.v, b.u, b.v })
            {
                float ra = Mathf.Abs(Vector2.Dot(a.u, axis)) * a.half.x + Mathf.Abs(Vector2.Dot(a.v, axis)) * a.half.y;
                float rb = Mathf.Abs(Vector2.Dot(b.u, axis)) * b.half.x + Mathf.Abs(Vector2.Dot(b.v, axis)) * b.half.y;
                float along = Vector2.Dot(d, axis);
                float overlap = ra + rb - Mathf.Abs(along);
                if (overlap <= -ContactOffset)
                {
                    return false;
                }
                if (overlap < depth)
                {
                    depth = overlap;
                    n = along < 0f ? axis * -1f : axis;
                }
            }
            return true;
        }
    }
}
