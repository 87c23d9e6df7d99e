/*
 * Launches a fixed Ball brick on Start with number 10, split count 1, size 100 and a dynamic body,
 * then moves it 200 units right and back every 0.2 seconds, without end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneSnakeBrick:MonoBehaviour
    {
        /// <summary>
        /// Must carry a CNBPlaneBrick component, since Start fetches one and calls Launch on it.
        /// </summary>
        public GameObject brick;

        void Start()
        {
            brick.GetComponent<CNBPlaneBrick>().Launch(new CNBRoot.CNBBrickBase.CNBBrickBaseInfo()
            {
                BrickType = CNBRoot.CNBBrickBase.CNBBrickType.Ball,
                InitialNumber = 10,
                SplitCount = 1,
                BrickSizeNum = 100,
            }, new Vector2(-10, -10), false, RigidbodyType2D.Dynamic);
            brick.transform.DOLocalMoveX(brick.transform.localPosition.x + 200, 0.2f).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
