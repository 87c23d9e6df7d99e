/*
 * Rotates the object on local Z to the inspector angle over one second, then back to zero over one
 * second, and repeats this two-second cycle forever.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BelmeRix
{
    public class CNBPlaneSubBrickWingMove : MonoBehaviour
    {
        [SerializeField]
        private int angel;

        void Start()
        {
            DOTween.Sequence()
                   .Append(transform.DOLocalRotate(new Vector3(0, 0, angel), 1f).SetEase(Ease.Linear))
                   .Append(transform.DOLocalRotate(new Vector3(0, 0, 0), 1f).SetEase(Ease.Linear))
                   .SetLoops(-1);
        }
    }
}
