// Part of the DOTween replacement: controls of a playing tween (kill, pause, play, direction).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.DoKill(complete);
            }
        }

        /// <summary>
        /// A null tween throws here and in Play, PlayBackwards and PlayForward, while DOTween logs
        /// a warning and returns.
        /// </summary>
        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = t.active;
            return t;
        }

        public static void PlayBackwards(this Tween t)
        {
            t.isBackwards = true;
            t.isPlaying = t.active;
        }

        public static void PlayForward(this Tween t)
        {
            t.isBackwards = false;
            t.isPlaying = t.active;
        }
    }
}
