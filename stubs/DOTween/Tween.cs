// Part of the DOTween replacement: the timeline shared by tweeners and sequences (delay, loops, direction, kill).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal Sequence parent;
        internal float delay, delayDone, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, isPlaying = true, isBackwards, independent, active = true, started, completed;
        internal TweenCallback onComplete;

        internal abstract float Duration { get; }

        internal float FullDuration
        {
            get { return Duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : Duration * loops; }
        }

        internal abstract void Startup();

        // Moves from in-loop position a to b (b < a: backwards); fresh: nothing at a has been applied yet.
        internal abstract void Apply(float a, float b, bool fresh);

        internal virtual bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return target is UnityEngine.Object && o == null;
        }

        internal virtual void DoKill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete && loops >= 0 && !completed)
            {
                Goto(FullDuration);
            }
            active = false;
            isPlaying = false;
        }

        // Goes to the position `to` on the whole timeline (all loops, delay excluded).
        internal void Goto(float to)
        {
            float d = Duration, full = FullDuration;
            bool fresh = !started;
            if (!started)
            {
                started = true;
                Startup();
            }
            if (to >= full - 0.0001f)
            {
                to = full;
            }
            if (d <= 0)
            {
                Apply(0, to < 0 ? -1 : 0, fresh);
            }
            else if (to < 0 || to < position)
            {
                Backward(Math.Max(to, 0), d);
            }
            else
            {
                Forward(to, d, fresh);
            }
            if (!active)
            {
                return;
            }
            position = Math.Max(to, 0);
            if (to < full)
            {
                completed = false;
            }
            else if (!completed)
            {
                completed = true;
                if (parent == null)
                {
                    isPlaying = false;
                }
                Call(onComplete);
                if (parent == null && autoKill)
                {
                    DoKill(false);
                }
            }
            if (loops < 0 && d > 0)
            {
                position %= 2 * d;
            }
        }

        int Loop(float p, float d)
        {
            int l = (int)(p / d);
            return loops > 0 && l >= loops ? loops - 1 : l;
        }

        bool Mirrored(int l)
        {
            return loopType == LoopType.Yoyo && l % 2 == 1;
        }

        void Forward(float to, float d, bool fresh)
        {
            int l0 = Loop(position, d), l1 = Loop(to, d);
            for (int l = l0; l <= l1 && active; l++)
            {
                float a = l == l0 ? position - l * d : 0, b = l == l1 ? to - l * d : d;
                if (l != l0 && loopType == LoopType.Restart)
                {
                    Apply(d, 0, false);
                }
                if (Mirrored(l))
                {
                    Apply(d - a, d - b, fresh || l != l0);
                }
                else
                {
                    Apply(a, b, fresh || l != l0);
                }
            }
        }

        void Backward(float to, float d)
        {
            int l0 = Loop(position, d), l1 = Loop(to, d);
            for (int l = l0; l >= l1 && active; l--)
            {
                float a = l == l0 ? position - l * d : d, b = l == l1 ? to - l * d : 0;
                Apply(Mirrored(l) ? d - a : a, Mirrored(l) ? d - b : b, false);
            }
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0 || t >= 1)
            {
                return t <= 0 ? 0 : 1;
            }
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.InQuart: return t * t * t * t;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                default: return t;
            }
        }
    }
}
