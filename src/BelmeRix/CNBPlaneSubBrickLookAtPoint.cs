/*
 * Turns the object each frame to face a point with the target's X and Y and a Z of 1, using its
 * own transform as the target when none is set.
 */
using UnityEngine;

namespace BelmeRix
{
    public class CNBPlaneSubBrickLookAtPoint : MonoBehaviour
    {
        [SerializeField]
        private Transform targetTransform;

        private void Awake()
        {
            if (targetTransform == null)
            {
                targetTransform = transform;
            }
        }

        void Update()
        {
            transform.LookAt(new Vector3(targetTransform.position.x, targetTransform.position.y, 1f));
        }
    }
}
