/*
 * Rewards time spent away from the app by comparing a saved UTC seconds timestamp with the current
 * time. The timestamp is saved on pause and on destroy. The comparison grants tiered offline coins
 * and restores one vitality point per full 180 seconds, up to 100. While the app runs, a coroutine
 * adds the same point every 180 real seconds; it is stopped on pause and restarted on resume. On
 * resume, vitality is recalculated, coins are recalculated unless an ad caused the pause, and the
 * offline bonus window is queued when coins are pending.
 */
using System;
using System.Collections;
using BelmeRix;
using CNBRoot;
using CNBUtil;
using CNBView;
using TalreTia;
using MaxCore;
using UnityEngine;

namespace CNBData
{
    public class CNBOfflineDataManager : MonoSingleton<CNBOfflineDataManager>
    {
        public const string UNITY_CNB_OFFLINE_TIME = "UNITY_CNB_OFFLINE_TIME";
        private const int secondForOffline = 70; //小于多少秒无离线收益
        private const int offlineEarningMaxTime = 60 * 60 * 2;
        /// <summary>
        /// Per-minute coin rates for successive 30-minute bands of absence: first band 8, second 5,
        /// third 2, the rest 1.
        /// </summary>
        private const int coinEachMinute1 = 8;
        private const int coinEachMinute2 = 5;
        private const int coinEachMinute3 = 2;
        private const int coinEachMinute4 = 1;
        /// <summary>
        /// Pending offline coins; the value stays set until CollectOfflineCoins clears it.
        /// </summary>
        private int _curOfflineCoins = 0;
        private Coroutine vitADD;
        //数据初始化
        public void Init()
        {
            CalculateOfflineCoins();
            CalculateOfflineVIT();
        }

        private void Awake()
        {
            vitADD = StartCoroutine(AddVIT());
        }

        public bool HasOfflineCoins()
        {
            return _curOfflineCoins > 0;
        }

        public int OfflineCoins()
        {
            return _curOfflineCoins;
        }

        public void CollectOfflineCoins()
        {
            _curOfflineCoins = 0;
        }

        public void Offline()
        {
            CNBPrefsHelper.Instance.SaveValue(UNITY_CNB_OFFLINE_TIME, TimeUtils.GetCurrentUTSeconds().ToString());
        }

        /// <summary>
        /// With the switch on, the x multiple starts at 2 and grows by one every five levels,
        /// capped at 10. Level 1 gives 2, level 6 gives 3, and level 41 and above give 10. The y
        /// value is always 2.
        /// </summary>
        public Vector2 GetOfflineRewardMultiple()
        {
            int rewardMul=2;
            if (CNBGlobalFunctionSwitchManager.Instance.OfflieMultipleRewardSwotch)
            {
                rewardMul = (BelmeRixData.Instance.GameLevel - 1)/5 + 2;
                rewardMul = rewardMul > 10 ? 10 : rewardMul;
            }
            return new Vector2(rewardMul, 2);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                if (vitADD != null)
                {
                    // The timer is stopped and the leave time saved, so CalculateOfflineVIT
                    // credits the paused period on resume.
                    StopCoroutine(vitADD);
                    vitADD = null;
                }

                Offline();
            }
            else
            {
                if (vitADD == null)
                {
                    vitADD = StartCoroutine(AddVIT());
                }

                CalculateOfflineVIT();

                // 如不是因为广告引起的进入前台,则计算离线金币
                if (!CNBADShowManager.Instance.IsAdShowing)
                {
                    CalculateOfflineCoins();
                }
                else // 否则,则下次应用不是返回应用进入的前台,恢复该项为否
                {
                    CNBADShowManager.Instance.IsAdShowing = false;
                }

                // Pending coins can also be left over from an earlier calculation, because only
                // CollectOfflineCoins clears them.
                if (HasOfflineCoins())
                {
                    CNBMainViewWindowQueue.Instance.EnQueue(WindowType.OfflineBonus);
                    if (IsOnlyMainView())
                    {
                        // The window opens after half a second only when the home view is alone;
                        // otherwise it is only queued here.
                        StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f,
                            () => { CNBMainViewWindowQueue.Instance.OpenViewInQueue(); }));
                    }
                }
            }
        }

        /// <summary>
        /// True only when the home view is open in the normal window and none of the listed views
        /// is open in the window it is checked against.
        /// </summary>
        public static bool IsOnlyMainView()
        {
            if (CNBNormalWindow.Instance.CheckView("HomeView/CNBHomeView") &&
                !CNBTopWindow.Instance.CheckView("CNBSettingView") &&
                !CNBTopWindow.Instance.CheckView("PNBLeaveGameView") &&
                !CNBNormalWindow.Instance.CheckView("StoreView/CNBStoreView") &&
                !CNBTopWindow.Instance.CheckView("CNBOfflineCoinView") &&
                !CNBNormalWindow.Instance.CheckView("Spin/CNBSpinView") &&
                !CNBNormalWindow.Instance.CheckView("DailyReward/CNBDailyRewardView") &&
                !CNBNormalWindow.Instance.CheckView("DailyTasks/CNBDailyTasksView") &&
                !CNBTopWindow.Instance.CheckView("CNBSpinGuideView") &&
                !CNBTopWindow.Instance.CheckView("CNBCannonGuideView") &&
                !CNBTopWindow.Instance.CheckView("PNBUpgradeGuideView") &&
                !CNBNormalWindow.Instance.CheckView("CNBUnlockMapView"))
            {
                return true;
            }

            return false;
        }

        private void OnDestroy()
        {
            // Saving the leave time on destroy lets the next Init measure the absence.
            Offline();
        }

        private void CalculateOfflineCoins()
        {
            long currentUTSeconds = TimeUtils.GetCurrentUTSeconds();
            // With no saved time, the default is now, so elapsed time is zero and no coins are
            // granted. At 70 seconds or less, the previous value is left unchanged.
            long offlineTime = long.Parse(PlayerPrefs.GetString(UNITY_CNB_OFFLINE_TIME, currentUTSeconds.ToString()));
            long time = currentUTSeconds - offlineTime;
            if (time > secondForOffline)
            {
                // Elapsed seconds are capped at 7200 and truncated to whole minutes, so at most
                // 120 minutes count.
                int minute = (int) ((time > offlineEarningMaxTime ? offlineEarningMaxTime : time) / 60);
                int min1, min2, min3, min4;
                const int interval = 30;
                min1 = min2 = min3 = min4 = 0;
                // For example, 100 minutes fills the first three bands and puts 10 minutes in the
                // last: 30*8 + 30*5 + 30*2 + 10*1 = 460 before the upgrade factor. The cap gives
                // at most 480.
                if (minute > interval * 3)
                {
                    min4 = minute - interval * 3;
                    min3 = min2 = min1 = interval;
                }
                else if (minute > interval * 2)
                {
                    min4 = 0;
                    min3 = minute - interval * 2;
                    min1 = min2 = interval;
                }
                else if (minute > interval)
                {
                    min4 = min3 = 0;
                    min2 = minute - interval;
                    min1 = interval;
                }
                else
                {
                    min1 = minute;
                }

                // The banded total is scaled by the offline value from CNBUpgradeManager.
                _curOfflineCoins = Convert.ToInt32((min1 * coinEachMinute1 + min2 * coinEachMinute2 +
                                                    min3 * coinEachMinute3 + min4 * coinEachMinute4) *
                                                   CNBUpgradeManager.Instance.CurOfflineProperty());
            }
        }

        private void CalculateOfflineVIT()
        {
            long currentUTSeconds = TimeUtils.GetCurrentUTSeconds();
            long offlineTime = long.Parse(PlayerPrefs.GetString(UNITY_CNB_OFFLINE_TIME, currentUTSeconds.ToString()));
            // Integer division grants one point per full 180 seconds away, so 1000 seconds gives
            // 5.
            int addvit = Mathf.FloorToInt((currentUTSeconds - offlineTime) / 180);
            int hasVit = CNBDataMananger.Instance.Vitality;
            // Vitality at or above 100 is left untouched; otherwise the sum is clamped, so 90 plus
            // 15 becomes 100.
            if (hasVit < 100)
            {
                hasVit = hasVit + addvit;
                hasVit = hasVit > 100 ? 100 : hasVit;
                CNBDataMananger.Instance.Vitality = hasVit;
            }
        }

        private IEnumerator AddVIT()
        {
            while(true)
            {
                // Real-time wait, so Time.timeScale does not change the rate.
                yield return new WaitForSecondsRealtime(180);
                int hasVIT = CNBDataMananger.Instance.Vitality;
                if (hasVIT < 100)
                {
                    hasVIT = hasVIT + 1;
                    hasVIT = hasVIT > 100 ? 100 : hasVIT;
                    CNBDataMananger.Instance.Vitality = hasVIT;
                }
            }
        }
    }
}
