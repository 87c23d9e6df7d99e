// Part of the stand-in for the Unity engine: MonoBehaviour.Invoke and InvokeRepeating timers (scaled time).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Invokes
    {
        sealed class Item
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float rate;
            internal int frame;
            internal bool cancelled;
        }

        static readonly List<Item> items = new List<Item>();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            items.Add(new Item { owner = owner, method = method, due = Time.time + time, rate = rate, frame = Time.frameCount });
        }

        static bool Same(Item item, MonoBehaviour owner, string method)
        {
            return !item.cancelled && ReferenceEquals(item.owner, owner) && (method == null || item.method == method);
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Item item in items)
            {
                if (Same(item, owner, method))
                {
                    item.cancelled = true;
                }
            }
        }

        internal static bool Has(MonoBehaviour owner, string method)
        {
            return items.Exists(item => Same(item, owner, method));
        }

        internal static void Clear()
        {
            items.Clear();
        }

        internal static void Run()
        {
            foreach (Item item in items.ToArray())
            {
                if (item.cancelled || item.owner.destroyed || item.frame >= Time.frameCount || Time.time < item.due - Time.Epsilon)
                {
                    continue;
                }
                if (item.rate > 0f)
                {
                    item.due += item.rate;
                    item.frame = Time.frameCount;
                }
                else
                {
                    item.cancelled = true;
                }
                if (!Engine.Send(item.owner, item.method, null))
                {
                    Debug.LogError("Trying to Invoke method: " + item.owner.GetType().Name + "." + item.method + " couldn't be called.");
                }
            }
            items.RemoveAll(item => item.cancelled || item.owner.destroyed);
        }
    }
}
