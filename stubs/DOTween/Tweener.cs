// Part of the DOTween replacement: a tween of one value from its start (read when it starts) to an end value.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        internal float duration;
        internal Action capture, from;
        internal Action<float> set;
        internal bool isFrom;

        internal override float Duration
        {
            get { return duration; }
        }

        internal override void Startup()
        {
            if (!isFrom)
            {
                capture();
            }
        }

        internal override void Apply(float a, float b, bool fresh)
        {
            set(duration > 0 ? Evaluate(ease, b / duration) : b < 0 ? 0 : 1);
        }

        internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> put, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener t = new Tweener { target = target, duration = duration };
            t.capture = () => start = get();
            t.from = () =>
            {
                start = end;
                end = get();
                put(start);
            };
            t.set = f => put(lerp(start, end, f));
            DOTween.Add(t);
            return t;
        }

        internal static float Lerp(float a, float b, float f)
        {
            return a + (b - a) * f;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float f)
        {
            return a + (b - a) * f;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float f)
        {
            return a + (b - a) * f;
        }

        internal static Color Lerp(Color a, Color b, float f)
        {
            return new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f));
        }
    }
}
