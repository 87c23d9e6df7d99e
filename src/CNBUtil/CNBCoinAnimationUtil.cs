/*
 * Creates a particle object under a transform. After one second of real time it removes the object
 * and calls back.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace CNBUtil
{
    public static class CNBCoinAnimationUtil
    {
        private const float BlastDuration = 1f;

        public static void BlastParticleEffect(Transform origin, Action onComplete, AnimationType type = AnimationType.coin)
        {
            GameObject blast = new GameObject(type + "BlastEffect");
            blast.transform.SetParent(origin, false);
            blast.AddComponent<ParticleSystem>().Play();
            DOTween.Sequence().AppendInterval(BlastDuration).AppendCallback(() =>
            {
                // The object may already be gone along with its parent; onComplete runs either
                // way.
                if (blast)
                {
                    UnityEngine.Object.Destroy(blast);
                }
                onComplete();
            }).SetUpdate(true);
        }
    }
}
