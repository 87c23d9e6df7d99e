/*
 * Tracks daily progress counters and decides when the daily reward and the daily tasks appear.
 * Every counter read goes through CheckNewDay, which compares the stored counter day with
 * CNBDataMananger.GameDay and zeroes all four counters when they differ. Counter writes go only to
 * the CNBPrefsHelper cache. OnDailyTaskStatuChange fires whenever an update flips whether any task
 * target is met, and that includes a day reset that clears a completed task. The reward check
 * keeps its own shown-day key, separate from the counter day.
 */
using System;
using UnityEngine;

namespace CNBData
{
    /// <summary>
    /// Daily reward and daily task counters. The counters belong to one game day
    /// (CNBDataMananger.GameDay) and start again from 0 on the first use on a later day.
    /// </summary>
    public class CNBDailyFunctionDataManager : MonoSingleton<CNBDailyFunctionDataManager>
    {
        private const string UNITY_CNB_DAILY_DAY = "UNITY_CNB_DAILY_DAY";
        private const string UNITY_CNB_DAILY_REWARD_SHOW_DAY = "UNITY_CNB_DAILY_REWARD_SHOW_DAY";
        private const string UNITY_CNB_DAILY_PLAY_TIMES = "UNITY_CNB_DAILY_PLAY_TIMES";
        private const string UNITY_CNB_DAILY_BLAST_BALLS = "UNITY_CNB_DAILY_BLAST_BALLS";
        private const string UNITY_CNB_DAILY_COMPLETE_LEVELS = "UNITY_CNB_DAILY_COMPLETE_LEVELS";
        private const string UNITY_CNB_DAILY_SCORE = "UNITY_CNB_DAILY_SCORE";
        private const string WidgetTipPath = "HomeView/CNBWidgetTip";

        //每日任务开放关卡及各任务目标
        private const int DailyTasksOpenLevel = 2;
        private const int DailyPlayTimesTarget = 3;
        private const int DailyBlastBallsTarget = 200;
        private const int DailyCompleteLevelsTarget = 2;
        private const int DailyScoreTarget = 5000;

        public event Action OnDailyTaskStatuChange;

        public int DailyPlayTimes
        {
            get { return GetDailyValue(UNITY_CNB_DAILY_PLAY_TIMES); }
            set { SetDailyValue(UNITY_CNB_DAILY_PLAY_TIMES, value); }
        }

        public int DailyBlastBalls
        {
            get { return GetDailyValue(UNITY_CNB_DAILY_BLAST_BALLS); }
            set { SetDailyValue(UNITY_CNB_DAILY_BLAST_BALLS, value); }
        }

        public int DailyCompleteLevels
        {
            get { return GetDailyValue(UNITY_CNB_DAILY_COMPLETE_LEVELS); }
            set { SetDailyValue(UNITY_CNB_DAILY_COMPLETE_LEVELS, value); }
        }

        public int DailyScore
        {
            get { return GetDailyValue(UNITY_CNB_DAILY_SCORE); }
            set { SetDailyValue(UNITY_CNB_DAILY_SCORE, value); }
        }

        /// <summary>
        /// True once a game day while the day's reward has not been shown; unless onlyCheck is
        /// set, a true answer records the day as shown.
        /// </summary>
        public bool CanShowDailyReward(bool onlyCheck)
        {
            int gameDay = CNBDataMananger.Instance.GameDay;
            // An unset key reads 0, and GameDay starts at 1, so the first check on a fresh install
            // is true.
            bool canShow = CNBPrefsHelper.Instance.GetValue(UNITY_CNB_DAILY_REWARD_SHOW_DAY, 0) < gameDay;
            // With onlyCheck set, a caller can test the answer without marking the day as shown.
            if (canShow && !onlyCheck)
            {
                CNBPrefsHelper.Instance.SaveValue(UNITY_CNB_DAILY_REWARD_SHOW_DAY, gameDay);
                CNBPrefsHelper.Instance.SaveToDisk();
            }
            return canShow;
        }

        //每日任务是否开放;同时在新的一天清空任务计数
        public bool CanShowDailyTasks()
        {
            CheckNewDay();
            // CheckNewDay runs first, so the counters are reset on a new day even when the tasks
            // are not yet open below level 2.
            return BelmeRixData.Instance.GameLevel >= DailyTasksOpenLevel;
        }

        public bool HasCompleteTask()
        {
            // True when any single target is met; for example, 3 plays with no other progress is
            // enough.
            return DailyPlayTimes >= DailyPlayTimesTarget || DailyBlastBalls >= DailyBlastBallsTarget ||
                   DailyCompleteLevels >= DailyCompleteLevelsTarget || DailyScore >= DailyScoreTarget;
        }

        //在按钮上加一个提示红点
        public GameObject CreatWidgetTip(Transform parent, Vector2 position)
        {
            GameObject tip = Instantiate(AssetUtils.GetView(WidgetTipPath, null, true), parent);
            ((RectTransform)tip.transform).anchoredPosition = position;
            return tip;
        }

        private void CheckNewDay()
        {
            int gameDay = CNBDataMananger.Instance.GameDay;
            // The default is today's day, so a first-ever call finds no mismatch and resets
            // nothing.
            int counterDay = CNBPrefsHelper.Instance.GetValue(UNITY_CNB_DAILY_DAY, gameDay);
            // The day is saved before the reset, so the stored day always ends up current; like
            // the counters, it goes only to the cache.
            CNBPrefsHelper.Instance.SaveValue(UNITY_CNB_DAILY_DAY, gameDay);
            if (counterDay != gameDay)
            {
                // HasCompleteTask reads the counters through GetDailyValue, which calls
                // CheckNewDay again. Because the new day is already saved, that nested call finds
                // no change, so it does not recurse, and it returns the previous day's values.
                bool hadComplete = HasCompleteTask();
                // The counters are zeroed directly rather than through SetDailyValue, so no
                // per-counter event fires during the reset.
                foreach (string key in new[] { UNITY_CNB_DAILY_PLAY_TIMES, UNITY_CNB_DAILY_BLAST_BALLS, UNITY_CNB_DAILY_COMPLETE_LEVELS, UNITY_CNB_DAILY_SCORE })
                {
                    CNBPrefsHelper.Instance.SaveValue(key, 0);
                }
                // Fires at most once: all counters are now 0, so a previously completed state has
                // just become incomplete.
                if (hadComplete && OnDailyTaskStatuChange != null)
                {
                    OnDailyTaskStatuChange();
                }
            }
        }

        private int GetDailyValue(string key)
        {
            CheckNewDay();
            return CNBPrefsHelper.Instance.GetValue(key, 0);
        }

        // Counters only go to the cache (blast balls change with every brick); the next save of the
        // player's data writes them to disk.
        private void SetDailyValue(string key, int value)
        {
            // Reading the completion state first also runs CheckNewDay, so a stale day is reset
            // before the new value is written.
            bool hadComplete = HasCompleteTask();
            CNBPrefsHelper.Instance.SaveValue(key, value);
            // Fires only when the overall any-target-met state changes. For example, DailyScore
            // rising from 4900 to 5100 with nothing else done fires once, and later rises fire
            // nothing.
            if (hadComplete != HasCompleteTask() && OnDailyTaskStatuChange != null)
            {
                OnDailyTaskStatuChange();
            }
        }
    }
}
