/*
 * Swings the object's local Z rotation to the inspector angle and back, half a second each way,
 * without end, and kills its tweens when it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BelmeRix
{
    public class CNBPlaneSubBrickKnifeMove : MonoBehaviour
    {
        [SerializeField]
        private int angel;

        void Start()
        {
            transform.DOLocalRotate(new Vector3(0, 0, angel), 0.5f)
                     .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }
 
        private void OnDestroy()
        {
            transform.DOKill();
        }
    }
}
