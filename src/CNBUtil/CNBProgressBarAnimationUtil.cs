/*
 * Sets an image's fill to fromValue, then tweens it to toValue over duration in real time and
 * calls back at the end; onComplete may be null.
 */
using System;
using DG.Tweening;
using UnityEngine.UI;

namespace CNBUtil
{
    public static class CNBProgressBarAnimationUtil
    {
        public static void ProgressAnimationSetValue(Image progress, float fromValue, float toValue, float duration, Action onComplete)
        {
            // Setting the fill first means the tween always starts from fromValue, whatever the
            // bar was showing.
            progress.fillAmount = fromValue;
            progress.DOFillAmount(toValue, duration).SetUpdate(true).OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
    }
}
