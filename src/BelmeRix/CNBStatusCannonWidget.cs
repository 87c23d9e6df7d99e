/*
 * Shows one timed bonus as a Spin icon with an mm:ss countdown. It follows the
 * CNBTimeLimitAdditionFunctionManager events from Init until OnDestroy. Remaining-time events for
 * its own type update the text, and under six seconds Update turns it red. The finish event for
 * its own type removes that type from the shared BelmeRixData list and destroys the widget.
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
    public class CNBStatusCannonWidget : MonoBehaviour
    {
        private Image icon;
        [SerializeField]
        private Text timeText;

        private CountDownController countDownController;
        /// <summary>
        /// -1 means no time has been set yet, and Update skips the red colour until Init sets a
        /// time.
        /// </summary>
        private int remindTime = -1;
        private string redColor = "#ff4f4fFF";
        private CNBTimeLimitAdditionFunctionManager.DoubleFunctionType curType;
        /// <summary>
        /// Stops a second finish event from removing and destroying the widget again.
        /// </summary>
        private bool hasDestory;

        public void Init(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            InitSpinRewardIcon(type, time);
            // The icon and time are set before subscribing, so the first event always finds the
            // widget ready.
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
                    icon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_double_coins");
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed:
                    icon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_double_fire_speed");
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce:
                    icon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_magnet_force");
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Shield:

                    icon.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_sheild");
                    break;
            }
            remindTime = (int)time;
            RefreshTime(remindTime);
        }

        private void OnDestroy()
        {
            // Unsubscribes so the manager does not keep calling a destroyed widget.
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionRemainTimeChange -= OnAdditionFunctionRemainTimeChange;
        }

        public void RefreshTime(long second)
        {
            remindTime = (int)second;
            // The colour goes back to white when more time arrives. Update sets red again every
            // frame while the time is 5 or less.
            if (remindTime > 5)
            {
                timeText.color = Color.white;
            }
            // Hours are taken off and never shown. For example, 3725 s gives 1 h, then 2 min and 5
            // s, which is shown as "02:05".
            int hour = (int)(second / 3600);
            second = second - hour * 3600;
            int minute = (int)(second / 60);
            second = second - minute * 60;
            if (timeText)
            {
                timeText.text = string.Format("{0:D2}:{1:D2}", minute, second);
            }
        }

        private void Update()
        {
            if (remindTime <= 5 && remindTime != -1)
            {
                timeText.color = redColor.HexToColor();
            }
        }

        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (curType == type && !hasDestory)
            {
                // The type is removed only if it is present, so finishing twice does no harm.
                if (MonoSingleton<BelmeRixData>.Instance.doubleFunctionTypeList.Contains(type))
                {
                    MonoSingleton<BelmeRixData>.Instance.doubleFunctionTypeList.Remove(type);
                }
                hasDestory = true;
                Destroy(gameObject);
            }
        }

        private void OnAdditionFunctionRemainTimeChange(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            if (curType == type)
            {
                RefreshTime(time);
            }
        }

    }
}
