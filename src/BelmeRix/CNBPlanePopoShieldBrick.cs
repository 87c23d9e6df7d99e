/*
 * Sets up a plane brick whose number is tripled and which cannot be attacked while its shield
 * child is up. The refresh action set in Awake resizes the brick, its SubBrick and its collider to
 * 130 and activates the first SubBrick child with the tripled number. It then starts a coroutine
 * that polls each frame until some SubBrick child is inactive, sets canAttack to true and ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace BelmeRix
{
    public class CNBPlanePopoShieldBrick : CNBPlaneBrick
    {
        /// <summary>
        /// Handle of the running shield poll, so a later refresh can stop it before starting
        /// another and at most one poll runs per brick.
        /// </summary>
        private Coroutine shieldCoroutine;

        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                _curNumber = _curNumber * 3f;
                canAttack = false;
                ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
                //改变砖尺寸
                GetComponent<RectTransform>().sizeDelta = Vector2.one * 130;
                SubBrick.GetComponent<RectTransform>().sizeDelta = Vector2.one * 130;
                CurBrickInfo.BrickSizeNum = 130;
                RefreshBrickColor(false);
                // 改变砖的碰撞器尺寸
                _collider.radius = 130 * 0.5f;
                ShowBrickScore();
                SubBrick.transform.GetChild(0).gameObject.SetActive(true);
                // The shield child gets the value after tripling, e.g. 10 becomes 30 for both the
                // brick and the shield, so this must follow the multiply above.
                SubBrick.transform.GetChild(0).gameObject.GetComponent<CNBPlaneSubPopoShieldBrick>()._curNumber = _curNumber;
                if (shieldCoroutine != null)
                {
                    StopCoroutine(shieldCoroutine);
                }

                shieldCoroutine = StartCoroutine(ShowShield());
            };
        }

        IEnumerator ShowShield()
        {
            // Polls once per frame; as soon as any SubBrick child is inactive, e.g. the shield
            // hiding itself once its number is below 1, the brick becomes attackable and the loop
            // exits.
            while (!canAttack)
            {
                for (int i = 0; i < SubBrick.transform.childCount; i++)
                {
                    if (!SubBrick.transform.GetChild(i).gameObject.activeSelf)
                    {
                        canAttack = true;
                        break;
                    }
                }

                yield return null;
            }
        }
    }
}
