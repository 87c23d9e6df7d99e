/*
 * Awake builds the mask's own canvas and image, so the mask needs no prefab. PlayOnce chains the
 * two fades and the callbacks on a single DOTween sequence.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRoot
{
    /// <summary>
    /// Full-screen black mask: fades in, runs onCovered while the screen is hidden, fades out, then
    /// runs onFinished. Runs on unscaled time.
    /// </summary>
    public class CNBTransitionMask : MonoSingleton<CNBTransitionMask>
    {
        private const float FadeTime = 0.3f;

        private Image mask;

        void Awake()
        {
            // Sorts one below short.MaxValue, which puts it just under CNBMaskUtil's mask.
            gameObject.AddComponent<Canvas>().sortingOrder = short.MaxValue - 1;
            mask = gameObject.AddComponent<Image>();
            // Stays fully transparent until a fade runs.
            mask.color = new Color(0f, 0f, 0f, 0f);
            mask.raycastTarget = false;
        }

        public void PlayOnce(Action onCovered, Action onFinished = null)
        {
            // Catches input for the whole transition; the final callback turns this off again.
            mask.raycastTarget = true;
            DOTween.Sequence().Append(mask.DOFade(1f, FadeTime))
                .AppendCallback(() => onCovered())
                .Append(mask.DOFade(0f, FadeTime))
                .AppendCallback(() =>
                {
                    mask.raycastTarget = false;
                    if (onFinished != null)
                    {
                        onFinished();
                    }
                })
                .SetUpdate(true);
        }
    }
}
