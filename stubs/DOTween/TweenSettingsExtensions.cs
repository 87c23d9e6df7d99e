// Part of the DOTween replacement: chained settings of tweens and the building of sequences.
namespace DG.Tweening
{
    /// <summary>
    /// These setters write the field on any tween, where DOTween's setters ignore a null or killed
    /// tween; here a null tween throws, and a killed one still takes the setting.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.Add(s.Duration, t, null, 0);
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return s.Add(s.Duration, null, callback, 0);
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            return s.Add(s.Duration, null, null, interval);
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            return s.Add(atPosition, t, null, 0);
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            return s.Add(s.lastStart, t, null, 0);
        }

        public static Tweener From(this Tweener t)
        {
            t.isFrom = true;
            t.from();
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return SetAutoKill(t, true);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return SetLoops(t, loops);
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independent = isIndependentUpdate;
            return t;
        }
    }
}
