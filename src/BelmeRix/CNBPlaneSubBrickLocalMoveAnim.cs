using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BelmeRix
{
    /// <summary>
    /// Moves back and forth by the given offset with a pause at each end.
    /// </summary>
    public class CNBPlaneSubBrickLocalMoveAnim : BelmeRixBaseObject
    {
        [SerializeField]
        private float xDistance;

        [SerializeField]
        private float yDistance;

        void Start()
        {
            // Wait 0.5 s, move for 0.3 s, wait 0.5 s; Yoyo then plays the same steps in reverse.
            // The transform is the sequence's target, so the DOKill below stops it.
            DOTween.Sequence()
                   .AppendInterval(0.5f)
                   .Append(transform.DOLocalMove(new Vector3(transform.localPosition.x + xDistance,
                                transform.localPosition.y + yDistance, transform.localPosition.z), 0.3f)
                           .SetEase(Ease.Linear))
                   .AppendInterval(0.5f)
                   .SetLoops(-1, LoopType.Yoyo)
                   .SetTarget(transform);
        }
 
        private void OnDestroy()
        {
            transform.DOKill();
        }
    }
}
