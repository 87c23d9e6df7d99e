/*
 * Sets up a plane brick with a tripled number, a 130-size body and collider, and a shield that
 * blinks on a two-second cycle. Each refresh stops any earlier blink coroutine and starts a new
 * one, which shows SubBrick with canAttack false for a second, then hides it with canAttack true
 * for a second, repeating.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace BelmeRix
{
    public class CNBPlaneShieldBrick : CNBPlaneBrick
    {
        /// <summary>
        /// Kept so a repeat refresh replaces the blink loop instead of running a second one beside
        /// it.
        /// </summary>
        private Coroutine shieldCoroutine;

        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                _curNumber = _curNumber * 3;
                ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
                //改变砖尺寸
                GetComponent<RectTransform>().sizeDelta = Vector2.one * 130;
                SubBrick.GetComponent<RectTransform>().sizeDelta = Vector2.one * 130;
                CurBrickInfo.BrickSizeNum = 130;
                RefreshBrickColor(false);
                // 改变砖的碰撞器尺寸
                _collider.radius = 130 * 0.5f;
                ShowBrickScore();
                if (shieldCoroutine != null)
                {
                    StopCoroutine(shieldCoroutine);
                }

                shieldCoroutine = StartCoroutine(ShowShield());
            };
        }

        IEnumerator ShowShield()
        {
            while (true)
            {
                // Each pass starts in the shielded state, so a restart always begins with one
                // protected second.
                SubBrick.SetActive(true);
                canAttack = false;
                yield return new WaitForSeconds(1f);
                SubBrick.SetActive(false);
                canAttack = true;
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
