/*
 * Plays the split burst for a ball. It scales the effect by ball size, from 25 for S up to 55 for
 * XL, then plays one randomly chosen child particle system.
 */
using UnityEngine;
using CNBRoot;

namespace BelmeRix
{
    public class CNBBrickSplitBlackWhiteEffect : MonoBehaviour
    {

        public void Launch(CNBBrickBase.CNBBrickSize size, string color = null)
        {
            switch (size)
            {
                case CNBBrickBase.CNBBrickSize.S:
                    transform.localScale = Vector3.one * 25;
                    break;
                case CNBBrickBase.CNBBrickSize.M:
                    transform.localScale = Vector3.one * 35;
                    break;
                case CNBBrickBase.CNBBrickSize.L:
                    transform.localScale = Vector3.one * 45;
                    break;
                case CNBBrickBase.CNBBrickSize.XL:
                    transform.localScale = Vector3.one * 55;
                    break;
            }

            // Random.Range with integers excludes the upper bound, so the index is 0 to 5. If
            // there are fewer children, nothing plays.
            var curRandomIndex = Random.Range(0, 6);
            if(transform.childCount>curRandomIndex)
                transform.GetChild(curRandomIndex).GetComponent<ParticleSystem>().Play();
        }
    }
}
