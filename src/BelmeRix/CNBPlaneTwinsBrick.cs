/*
 * Sets up a plane brick that takes no hits itself. Its refresh action gives each SubBrick child
 * the tripled number, refreshes its text and activates it. Update runs each frame: once any child
 * is inactive the shadow is hidden, and when no child is active the brick marks itself as
 * destroyed from outside, stops its attack coroutine and returns to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneTwinsBrick : CNBPlaneBrick
    {
        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                _curNumber = _curNumber * 3;
                _numberText.text = string.Empty;
                canChangeBrickColor = false;
                canAttack = false;
                canShowBrickText = false;
                _shadowImg.gameObject.SetActive(true);
                for (int i = 0; i < SubBrick.transform.childCount; i++)
                {
                    // Each child gets the full tripled number, not a share, e.g. 10 becomes 30 for
                    // every child.
                    SubBrick.transform.GetChild(i).gameObject.GetComponent<CNBPlaneSubBrick>()._curNumber = _curNumber;
                    SubBrick.transform.GetChild(i).gameObject.GetComponent<CNBPlaneSubBrick>().RefreshText();
                    SubBrick.transform.GetChild(i).gameObject.SetActive(true);
                }
            };
        }

        private void Update()
        {
            bool hasActiveChild = false;
            for (int i = 0; i < SubBrick.transform.childCount; i++)
            {
                // This runs every frame, so the shadow stays off from the first lost child onward.
                if (!SubBrick.transform.GetChild(i).gameObject.activeSelf)
                {
                    _shadowImg.gameObject.SetActive(false);
                }
                else
                {
                    hasActiveChild = SubBrick.transform.GetChild(i).gameObject.activeSelf;
                }
            }

            // An empty SubBrick counts as all children gone, so such a brick is despawned on its
            // first Update.
            if (!hasActiveChild)
            {
                destroyType = CNBRoot.CNBBrickBase.CNBBrickDestroyType.Outside;
                if (attackCoroutine != null)
                {
                    // Stopped and cleared before despawn, so no attack logic runs on the pooled
                    // object.
                    StopCoroutine(attackCoroutine);
                    attackCoroutine = null;
                }

                TrashMan.despawn(gameObject);
            }
        }
    }
}
