// Part of the stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Resumes routines from Engine.Frame: a new routine runs at once up to its first yield, a
    /// yielded IEnumerator runs on the same routine's stack, and a routine that finishes steps its
    /// waiters straight away. Unlike Unity, where Coroutine, WaitForSeconds and WaitForEndOfFrame
    /// derive from YieldInstruction, these types have no base class here.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && !co.owner.destroyed && Ready(co, endOfFrame))
                {
                    Step(co);
                }
            }
            running.RemoveAll(co => co.done || co.owner.destroyed);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame || endOfFrame)
            {
                return w is WaitForEndOfFrame && endOfFrame;
            }
            if (w is Coroutine other)
            {
                return other.done;
            }
            if (co.frame >= Time.frameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.until - Time.Epsilon;
            }
            if (w is WaitForSecondsRealtime)
            {
                return Time.realtimeSinceStartup >= co.until - Time.Epsilon;
            }
            return true;
        }

        static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.wait == finished && !co.done)
                {
                    co.wait = null;
                    Step(co);
                }
            }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        ResumeWaiters(co);
                    }
                    continue;
                }
                object w = top.Current;
                if (w is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (w is WaitForSecondsRealtime r && r.seconds <= 0f)
                {
                    continue;
                }
                co.wait = w;
                co.frame = Time.frameCount;
                co.until = w is WaitForSeconds s ? Time.time + s.seconds
                    : w is WaitForSecondsRealtime rt ? Time.realtimeSinceStartup + rt.seconds : 0f;
                return;
            }
        }
    }
}
