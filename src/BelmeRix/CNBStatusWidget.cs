/*
 * Shows one timed bonus in the status bar as an icon chosen by bonus type and a minutes:seconds
 * countdown. Init sets the icon and starting time, then subscribes to the time-limit manager's
 * remaining-time and finish events. Remaining-time events for the same type feed RefreshTime. The
 * finish event for the same type removes that type from BelmeRixData's active list and destroys
 * the widget. RefreshTime keeps remindTime current, Update turns the text red at five seconds or
 * less, and OnDestroy drops both subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using DG.Tweening;

namespace BelmeRix
{
    /// <summary>
    /// 状态栏的控件基类
    /// </summary>
    public class CNBStatusWidget : MonoBehaviour
    {
        #region --Field--

        private Image icon;
        [SerializeField]
        private Text timeText;
        private CountDownController countDownController;
        private CNBTimeLimitAdditionFunctionManager.DoubleFunctionType curType;
        /// <summary>
        /// Set once the finish handler has queued this widget for destruction, so a second matching
        /// finish event cannot repeat the list removal or the Destroy call.
        /// </summary>
        private bool hasDestory = false;
        private string redColor = "#ff4f4fFF";
        /// <summary>
        /// Remaining seconds. The value -1 means no time has been set yet, which keeps Update from
        /// painting the text red before the first refresh.
        /// </summary>
        int remindTime = -1;
        #endregion

        #region --Method--
        /// <summary>
        /// 初始化转盘特殊奖励ICON
        /// </summary>
        public void Init(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            // Icon and time are set before subscribing, so the widget already shows a value when
            // the first manager event arrives.
            InitSpinRewardIcon(type, time);
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionRemainTimeChange += OnAdditionFunctionRemainTimeChange;
        }

        public void InitSpinRewardIcon(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            icon = GetComponent<Image>();
            curType = type;
            switch (type)
            {
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins:
                    icon.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_double_coins");
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed:
                    icon.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_double_fire_speed");
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce:
                    icon.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_magnet_force");
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Shield:
                    icon.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_sheild");
                    break;
            }

            remindTime = (int)time;
            RefreshTime(remindTime);
        }

        private void OnDestroy()
        {
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionRemainTimeChange -= OnAdditionFunctionRemainTimeChange;
        }

        #endregion

        #region --Function--
        public void RefreshTime(long second)
        {
            remindTime = (int)second;
            // This resets the colour to white only above five seconds. Update applies red every
            // frame, so a time that rises from 5 to 6 turns white again here.
            if(remindTime > 5)
            {
                timeText.color = Color.white;
            }
            // Hours are split off but not shown: 3725 gives hour 1, leaving 125 seconds, then min
            // 2 and second 5, printed as 02:05.
            int hour = (int)second / 3600;
            second -= (hour * 3600);
            int min = (int)second / 60;
            second -= (min * 60);

            if (timeText)
            {
                timeText.text = string.Format("{0:D2}:{1:D2}", min, second);
            }
        }
        private void Update()
        {
            // Red applies from five seconds down to zero, and to any negative value other than the
            // -1 sentinel.
            if(remindTime <= 5 && remindTime != -1)
            {
                timeText.color = ColorUtil.HexToColor(redColor);
            }
        }
        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (curType == type && !hasDestory)
            {
                if (BelmeRixData.Instance.doubleFunctionTypeList.Contains(type))
                {
                    BelmeRixData.Instance.doubleFunctionTypeList.Remove(type);
                }
                // Destroy takes effect later in the frame, so until then only this flag blocks
                // repeated handling.
                hasDestory = true;
                Destroy(this.gameObject);
            }
        }

        private void OnAdditionFunctionRemainTimeChange(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            if (curType == type)
                RefreshTime(time);
        }

        #endregion
    }
}
