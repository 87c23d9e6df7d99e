/*
 * Manages the spin wheel's configuration, its stock of video spins, and which weight type the next
 * spin uses. Init applies remote spin settings, builds a lookup of wheel contents from a resource
 * file and starts the refill countdown. Video spins are stored in player prefs up to a maximum and
 * refill one per cooldown period. NextVideoSpinTime credits whole elapsed periods and returns the
 * seconds to the next refill, while CheckVideoSpinCountDown drives a lazily created CountDownUtil
 * and forwards its ticks through events. A persisted counter picks three fixed spin types first,
 * then cycles Normal and Special.
 */
using System;
using System.Collections.Generic;
using BelmeRix;
using GiftClient;
using UnityEngine;
using CNBView;
using CNBViewSpin;
using TalreTia;
using UnityEngine.UI;

namespace CNBData
{
    public class CNBSpinDataManager : MonoSingleton<CNBSpinDataManager>
    {
        /// <summary>
        /// 转盘资源相关
        /// </summary>
        public enum SpinContentType
        {
            double_coins = 0,
            double_fire_speed = 1,
            random_skin_bg = 2,
            random_skin_cannon = 3,
            random_skin_bullet = 4,
            diamonds = 5,
            magnet_force = 6,
            sheild = 7,
            bomb = 8,
        }

        /// <summary>
        /// CurSpinType produces the first three values by casting the counter values 0, 1 and 2, so
        /// their order and numbers must match that sequence.
        /// </summary>
        public enum SpinWeightType
        {
            FixDoubleFireSpeed = 0,
            FixDoubleCoins = 1,
            FixMagnetForce = 2,
            Normal = 3,
            Special = 4,
        }

        /// <summary>
        /// Loaded in Init; SpinItemCount is then set to its length, replacing the default 6.
        /// </summary>
        public List<CNBSpinContentItemModel> SpinContentItemConfig;
        public int SpinItemCount = 6;
        public const string SpinIconPath = "Spin/cnb_spin_icon_";


        private const string UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES = "UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES";
        private const string UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES = "UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES";
        private const string UNITY_CNB_PLAY_VIDEO_SPIN_TIME = "UNITY_CNB_PLAY_VIDEO_SPIN_TIME";

        /// <summary>
        /// Created on first need by CheckVideoSpinCountDown.
        /// </summary>
        private CountDownUtil _videoSpinCountDownUtil;
        
        /// <summary>
        /// Defaults used until Init applies the remote video_spin and diamond_spin settings.
        /// </summary>
        public int MaxVideoSpinStorageTimes = 3;
        public int DiamondSpinCost = 5;
        
        private float VideoSpinCoolDownHours = 4f;

        private int SpinShowLevel = 2000;
        private bool _isSpinReady = false;

        public event Action<int> OnVideoSpinRemainTimesChange;
        /// <summary>
        /// Carries seconds left, or -1 when no countdown is running.
        /// </summary>
        public event Action<long> OnVideoSpinCountDownTimeChange;
        public event Action<bool> OnSpinShowStateChange;
        
        /// <summary>
        /// Keyed by content type; if the config lists a type more than once, the later entry wins.
        /// </summary>
        public Dictionary<SpinContentType, CNBSpinContentItemModel> SpinContentItemConfigDic =
            new Dictionary<SpinContentType, CNBSpinContentItemModel>();

        /// <summary>
        /// Counter thresholds: below 3 gives fixed types, below 6 gives Normal, otherwise Special.
        /// </summary>
        private const int NormalSpinTimes = 3;

        public void Init()
        {
            GiftRemoteConfig remoteConfig = GiftConfigCache.Instance.RemoteConfig;
            if (remoteConfig != null)
            {
                var spinConfig = remoteConfig.misc_config.spin_config;
                if (spinConfig != null)
                {
                    var videoSpin = spinConfig.video_spin;
                    if (videoSpin != null)
                    {
                        MaxVideoSpinStorageTimes = videoSpin.max_storage_times;
                        VideoSpinCoolDownHours = (float) videoSpin.cool_down_hours;
                    }

                    var diamondSpin = spinConfig.diamond_spin;
                    if (diamondSpin != null)
                    {
                        DiamondSpinCost = diamondSpin.cost;
                    }

                    var effect = spinConfig.effect_requirement;
                    // Spins are marked ready when there is no requirement or when both the level
                    // and game-day thresholds are met. The event fires only here, so listeners
                    // attached after Init do not receive it.
                    if (effect == null || (BelmeRixData.Instance.GameLevel >= effect.level &&
                                           CNBDataMananger.Instance.GameDay >= effect.day))
                    {
                        if (effect != null)
                        {
                            SpinShowLevel = effect.level;
                        }

                        _isSpinReady = true;
                        if (OnSpinShowStateChange != null)
                        {
                            OnSpinShowStateChange(_isSpinReady);
                        }
                    }
                }
            }

            SpinContentItemConfig =
                CNBSpinContentItemModel
                    .GetSpinContentItemConfig(
                        CNBDivideGroupManager.Instance.AdjustResourcePath("Spin/CNBSpinContentItemConfig"));
            SpinContentItemConfig.ForEach(model =>
            {
                if (!SpinContentItemConfigDic.ContainsKey(model.ContentType))
                {
                    SpinContentItemConfigDic.Add(model.ContentType, model);
                }
                else
                {
                    SpinContentItemConfigDic[model.ContentType] = model;
                }
            });
            SpinItemCount = SpinContentItemConfig.Count;
            // Also credits any refill periods that passed since the last saved refill time.
            CheckVideoSpinCountDown();
        }

        public bool SpinIsReady()
        {
            return false;
        }

        /// <summary>
        /// 转盘次数相关
        /// </summary>
        #region 转盘次数相关

        private int CurRemainVideoSpinTimesInDisc
        {
            // Defaults to the maximum, so a fresh install starts with a full stock.
            get { return GetValue(UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES, MaxVideoSpinStorageTimes); }
            set { SaveValue(UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES, value); }
        }

        private int TotalPlaySpinTimes
        {
            get { return GetValue(UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES, 0); }
            set { SaveValue(UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES, value); }
        }

        private long PlayVideoSpinTime
        {
            // Kept as a string and parsed back to long seconds.
            get { return long.Parse(GetValue(UNITY_CNB_PLAY_VIDEO_SPIN_TIME, "0")); }
            set { SaveValue(UNITY_CNB_PLAY_VIDEO_SPIN_TIME, value.ToString()); }
        }

        public int CurRemainVideoSpinTimes
        {
            get
            {
                return CurRemainVideoSpinTimesInDisc;
            }
            set
            {
                var hasTimes = CurRemainVideoSpinTimesInDisc;
                // Leaving a full stock starts the cooldown from this moment; below full, the
                // timestamp is moved only by refills.
                if (hasTimes == MaxVideoSpinStorageTimes && value == MaxVideoSpinStorageTimes - 1)
                {
                    Debug.Log("[CNBSpinDataManager] : first video spin in max storage times");
                    PlayVideoSpinTime = TimeUtils.GetCurrentUTSeconds();
                }

                // 如果当前转盘次数发生变化
                if (hasTimes != value)
                {
                    // Values above the maximum are clamped; no lower bound is applied.
                    if (value >= MaxVideoSpinStorageTimes)
                    {
                        value = MaxVideoSpinStorageTimes;
                    }
                    
                    CurRemainVideoSpinTimesInDisc = value;
                    // 通知UI变化
                    if (OnVideoSpinRemainTimesChange != null)
                    {
                        OnVideoSpinRemainTimesChange(value);
                    }

                    // 开始计时器倒计时下一个视频机会
                    CheckVideoSpinCountDown();
                }
            }
        }

        private void CheckVideoSpinCountDown()
        {
            long countDownTime = NextVideoSpinTime();
            Debug.Log("[CNBSpinDataManager] : check count down : " + TimeUtils.GetTimeFormat(countDownTime));

            // Counts down only while the stock is below full and time remains; otherwise listeners
            // receive -1.
            if (countDownTime > 0 && CurRemainVideoSpinTimes < MaxVideoSpinStorageTimes)
            {
                // The helper object and its handlers are created once, as a child of this
                // GameObject, so later calls only restart the countdown.
                if (_videoSpinCountDownUtil == null)
                {
                    var newCountDownObj = new GameObject() {name = "VideoSpinCountDown"};
                    newCountDownObj.transform.SetParent(gameObject.transform, false);
                    _videoSpinCountDownUtil = newCountDownObj.AddComponent<CountDownUtil>();
                    _videoSpinCountDownUtil.OnCountDown += l =>
                    {
                        if (OnVideoSpinCountDownTimeChange != null)
                        {
                            OnVideoSpinCountDownTimeChange(l);
                        }
                    };
                    _videoSpinCountDownUtil.OnCountDownFinish += () =>
                    {
                        Debug.Log("[CNBSpinDataManager] : spin count down finish");
                        // The refill time is stamped before incrementing. The increment runs the
                        // setter, which calls CheckVideoSpinCountDown, so StartCountDown can be
                        // reached both there and below.
                        PlayVideoSpinTime = TimeUtils.GetCurrentUTSeconds();
                        CurRemainVideoSpinTimes++;
                        if (OnVideoSpinCountDownTimeChange != null)
                        {
                            OnVideoSpinCountDownTimeChange(-1);
                        }

                        long continueCountDownTime = NextVideoSpinTime();
                        if (continueCountDownTime > 0)
                        {
                            _videoSpinCountDownUtil.StartCountDown(continueCountDownTime);
                        }
                    };
                }

                _videoSpinCountDownUtil.StartCountDown(countDownTime);
            }
            else
            {
                if (OnVideoSpinCountDownTimeChange != null)
                {
                    OnVideoSpinCountDownTimeChange(-1);
                }
            }
        }

        public long NextVideoSpinTime()
        {
            // A full stock has no next refill, signalled by -1.
            if (CurRemainVideoSpinTimes >= MaxVideoSpinStorageTimes)
            {
                return -1;
            }

            float coolDownSeconds = VideoSpinCoolDownHours * 3600;
            long passedTime = TimeUtils.GetCurrentUTSeconds() - PlayVideoSpinTime;
            Debug.Log("[CNBSpinDataManager] : pass time from last play video -> " + passedTime);
            // Counts whole cooldown periods elapsed and moves the timestamp to now minus the
            // leftover, keeping partial progress. For example, with a 14400-second cooldown and
            // 30000 seconds passed, 2 spins are added, the timestamp becomes now minus 1200, and
            // 13200 is returned.
            long addTimes = (int) (passedTime / coolDownSeconds);
            if (addTimes > 0)
            {
                Debug.Log("[CNBSpinDataManager] : Add Video Spin Times -> " + addTimes);
                var remainder = passedTime % coolDownSeconds;
                PlayVideoSpinTime = TimeUtils.GetCurrentUTSeconds() - (long)remainder;
                // The setter calls CheckVideoSpinCountDown, which calls this method again. By then
                // less than one period has passed, so no more spins are added and the nesting
                // stops.
                CurRemainVideoSpinTimes += (int) addTimes;
            }

            long curTime = TimeUtils.GetCurrentUTSeconds();
            Debug.Log("[CNBSpinDataManager] : last play video spin time : " +
                      TimeUtils.ConvertUTCSecondToDateTime(PlayVideoSpinTime));
            Debug.Log("[CNBSpinDataManager] : cur time : " + TimeUtils.ConvertUTCSecondToDateTime(curTime));
            float nextVideoSpinTime_float =
                coolDownSeconds - (curTime - PlayVideoSpinTime);
            var nextVideoSpinTime_long = (long) nextVideoSpinTime_float;
            Debug.Log("[CNBSpinDataManager] : nextVideoSpinTime float : " +
                      TimeUtils.GetTimeFormat(nextVideoSpinTime_float) + "; long : " +
                      TimeUtils.GetTimeFormat(nextVideoSpinTime_long));

            // Can still be positive when the added spins filled the stock; CheckVideoSpinCountDown
            // then sends -1 because its stock check fails.
            return nextVideoSpinTime_long;
        }

        #endregion

        #region 旋转类型

        /// <summary>
        /// Counter values 0, 1 and 2 map to the three Fix types, 3 to 5 to Normal, and 6 or more to
        /// Special.
        /// </summary>
        public SpinWeightType CurSpinType()
        {
            int times = TotalPlaySpinTimes;
            if (times < NormalSpinTimes)
            {
                return (SpinWeightType) times;
            }

            if (times < NormalSpinTimes * 2)
            {
                return SpinWeightType.Normal;
            }

            return SpinWeightType.Special;
        }
        
        #endregion

        /// <summary>
        /// Public entry that re-runs the countdown check, which also credits elapsed refills.
        /// </summary>
        public void RefreshSpinCountDown()
        {
            CheckVideoSpinCountDown();
        }

        public void UpdateCurSpinType()
        {
            // After the three fixed spins, the counter runs 3, 4, 5, 6 and then wraps from 7 back
            // to 3, so the pattern repeats Normal three times and then Special once.
            TotalPlaySpinTimes++;
            if (TotalPlaySpinTimes > NormalSpinTimes * 2)
            {
                TotalPlaySpinTimes = NormalSpinTimes;
            }
        }

        /// <summary>
        /// Both helpers forward to CNBPrefsHelper, which stores every value behind the spin
        /// properties.
        /// </summary>
        private void SaveValue<T>(string key, T value)
        {
            CNBPrefsHelper.Instance.SaveValue(key, value);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return CNBPrefsHelper.Instance.GetValue(key, defaultValue);
        }
    }
}
