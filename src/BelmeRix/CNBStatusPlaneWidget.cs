/*
 * Shows one timed bonus as a Game tool icon with a fill image that drains to empty. The same
 * manager events drive it as the countdown version, but the drain runs on its own in FixedUpdate.
 * When the fill reaches zero or the finish event arrives, it removes the type from the shared
 * BelmeRixData list and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CNBView;
using CNBUtil;
using CNBData;
using CNBRoot;

namespace BelmeRix
{
    public class CNBStatusPlaneWidget : MonoBehaviour
    {
        private Image icon;
        [SerializeField]
        private Image timeImg;
        private CountDownController countDownController;
        private int remindTime = -1;
        private string redColor = "#ff4f4fFF";
        /// <summary>
        /// The full duration that the fill is measured against. It is reset whenever a longer time
        /// arrives.
        /// </summary>
        private int maxTime;
        private CNBTimeLimitAdditionFunctionManager.DoubleFunctionType curType;
        private bool hasDestory;
        public void Init(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            InitSpinRewardIcon(type, time);
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionRemainTimeChange += OnAdditionFunctionRemainTimeChange;
        }

        public void InitSpinRewardIcon(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            icon = GetComponent<Image>();
            curType = type;
            switch (type)
            {
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins:
                    icon.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_coins");
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed:
                    icon.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_fire");
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce:
                    icon.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_magnet");
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Shield:
                    icon.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_shield");
                    break;
            }
            remindTime = (int)time;
            maxTime = remindTime;
            timeImg.fillAmount = 1.0f;
            RefreshTime(remindTime);
        }
        private void OnDestroy()
        {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionRemainTimeChange -= OnAdditionFunctionRemainTimeChange;
        }

        public void RefreshTime(long second)
        {
            // A value above the current remaining time is treated as an extension, so the bar
            // refills and the new value becomes the full length.
            if (remindTime < second)
            {
                maxTime = (int)second;
                timeImg.fillAmount = 1.0f;
            }
            remindTime = (int)second;
        }

        private void FixedUpdate()
        {
            if (remindTime > 0)
            {
                // Each physics step takes 0.02 / maxTime off the fill. With maxTime 10, it empties
                // after 500 steps, which is 10 s at a 0.02 s fixed step.
                timeImg.fillAmount -= 0.02f / maxTime;
                if (timeImg.fillAmount <= 0f && !hasDestory)
                {
                    // When the fill empties, the widget finishes itself without waiting for the
                    // manager's event.
                    OnAdditionFunctionFinish(curType);
                }
            }
        }

        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (curType == type && !hasDestory)
            {
                if (MonoSingleton<BelmeRixData>.Instance.doubleFunctionTypeList.Contains(type))
                {
                    MonoSingleton<BelmeRixData>.Instance.doubleFunctionTypeList.Remove(type);
                }
                // Setting the time to zero stops FixedUpdate from draining further before Destroy
                // takes effect.
                remindTime = 0;
                hasDestory = true;
                Destroy(gameObject);
            }
        }

        private void OnAdditionFunctionRemainTimeChange(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            if (curType == type)
            {
                // One is added to each report. Just after Init with 10, a report of 10 becomes 11,
                // which refills the bar and sets maxTime to 11.
                RefreshTime(time + 1);
            }
        }

    }
}
