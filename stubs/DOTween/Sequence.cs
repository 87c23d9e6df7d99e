// Part of the DOTween replacement: a timeline of nested tweens and callbacks, played as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float duration;
        internal float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override void Startup()
        {
        }

        internal Sequence Add(float at, Tween tween, TweenCallback callback, float length)
        {
            if (tween != null)
            {
                tween.parent = this;
                if (tween.loops < 0)
                {
                    tween.loops = 1;
                }
                length = tween.delay + tween.FullDuration;
                lastStart = at;
            }
            if (tween != null || callback != null)
            {
                items.Add(new Item { start = at, tween = tween, callback = callback });
            }
            if (at + length > duration)
            {
                duration = at + length;
            }
            return this;
        }

        internal override void Apply(float a, float b, bool fresh)
        {
            if (ease != Ease.Linear && duration > 0)
            {
                a = duration * Evaluate(ease, a / duration);
                b = duration * Evaluate(ease, b / duration);
            }
            bool forward = b >= a;
            for (int k = 0; k < items.Count && active; k++)
            {
                Item it = items[forward ? k : items.Count - 1 - k];
                float s = it.start;
                if (it.tween == null)
                {
                    if (forward && it.callback != null && (fresh ? a <= s : a < s) && s <= b)
                    {
                        Call(it.callback);
                    }
                    continue;
                }
                float e = s + it.tween.delay + it.tween.FullDuration;
                if (forward ? s <= b && (fresh ? a <= e : a < e) : b < e && a >= s)
                {
                    it.tween.Goto(b - s - it.tween.delay);
                }
            }
        }

        internal override bool TargetDestroyed()
        {
            foreach (Item it in items)
            {
                if (it.tween != null && it.tween.TargetDestroyed())
                {
                    return true;
                }
            }
            return base.TargetDestroyed();
        }

        internal override void DoKill(bool complete)
        {
            base.DoKill(complete);
            foreach (Item it in items)
            {
                if (it.tween != null)
                {
                    it.tween.DoKill(false);
                }
            }
        }
    }
}
