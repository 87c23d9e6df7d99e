/*
 * Sets up a plane brick with a tripled number, a 130-size body and collider, and a base colour
 * taken from a fixed hex value. Its refresh action restarts a coroutine that toggles the shield
 * forever: SubBrick is shown with canAttack false for one second, then hidden with canAttack true
 * for one second.
 */
using System.Collections;
using static CNBRoot.CNBBrickBase;
using CNBUtil;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneRobotBrick : CNBPlaneBrick
    {
        /// <summary>
        /// Handle of the toggle coroutine, stopped before each restart so two loops never flip the
        /// shield out of step.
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
                _baseImg.color = ColorUtil.HexToColor("#940505");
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
            // Runs until the coroutine is stopped or the component is disabled; each cycle lasts
            // two seconds.
            while (true)
            {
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
