// Part of the DOTween replacement: the live tweens, advanced once a frame by the stand-in engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.AddFrameSystem(Tick);
            EngineHost.Resetting += () =>
            {
                foreach (Tween t in tweens)
                {
                    t.active = false;
                }
                tweens.Clear();
            };
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        static void Tick()
        {
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween t = tweens[i];
                if (!t.active || t.parent != null || !t.isPlaying)
                {
                    continue;
                }
                if (t.TargetDestroyed())
                {
                    t.DoKill(false);
                    continue;
                }
                float dt = t.independent ? Time.unscaledDeltaTime : Time.deltaTime;
                if (dt <= 0)
                {
                    continue;
                }
                if (t.delayDone < t.delay)
                {
                    t.delayDone += dt;
                    if (t.delayDone < t.delay)
                    {
                        continue;
                    }
                    dt = t.delayDone - t.delay;
                    t.delayDone = t.delay;
                }
                t.Goto(t.isBackwards ? t.position - dt : t.position + dt);
                if (t.isBackwards && t.position <= 0)
                {
                    t.isPlaying = false;
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                // Only the target is compared, by reference; DOTween's Kill also matches tweens
                // whose id equals targetOrId.
                if (t.active && t.parent == null && t.target == targetOrId)
                {
                    t.DoKill(complete);
                    killed++;
                }
            }
            return killed;
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Tweener.Make(null, getter, setter, endValue, duration, Tweener.Lerp);
        }
    }
}
