// Part of the stand-in for the Unity engine: MonoBehaviour.Invoke timers (scaled time).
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
            internal int frame;
            internal bool cancelled;
        }

        static readonly List<Item> items = new List<Item>();

        internal static void Add(MonoBehaviour owner, string method, float time)
        {
            items.Add(new Item { owner = owner, method = method, due = Time.time + time, frame = Time.frameCount });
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
                item.cancelled = true;
                if (!Engine.Send(item.owner, item.method, null))
                {
                    Debug.LogError("Trying to Invoke method: " + item.owner.GetType().Name + "." + item.method + " couldn't be called.");
                }
            }
            items.RemoveAll(item => item.cancelled || item.owner.destroyed);
        }
    }
}
