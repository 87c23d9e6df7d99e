/*
 * Updates install-age counters each time the game is entered. The first call only stores the
 * current Unix seconds as the first-entry time. Later calls derive two day counts: GameDay from
 * elapsed 24-hour blocks, which resets the daily counters when it grows, and ReallyInstallDay from
 * calendar-date difference, which drives a per-calendar-day entry count. The total entry count is
 * also incremented.
 */
using System;
using System.Text;
using CNBData;
using UnityEngine;

public static class CNBUpdateDataHelper
{
    private const string KEY_FIRST_ENTER_TIME = "first_enter_time";

    //更新游戏天数
    public static void UpdateGameDay()
    {
        long curTime = TimeUtils.GetCurrentUTSeconds();
        if (PlayerPrefs.HasKey(KEY_FIRST_ENTER_TIME))
        {
            string firstBootTimeStr = PlayerPrefs.GetString(KEY_FIRST_ENTER_TIME);//最初启动时间
            var firstBootTime = long.Parse(firstBootTimeStr);
            //过去时间
            long pastTime = curTime - firstBootTime;
            // If the clock reads earlier than the stored first entry, the GameDay update and its
            // resets are skipped.
            if (pastTime > 0)
            {
                //玩家上一次启动的游戏日期
                var lastLogginGameDay = Singleton<CNBDataMananger>.Instance.GameDay;
                // Example: 90000 s elapsed gives 90000 / 86400 = 1, so day 2; less than 86400 s is
                // day 1.
                var curLoggingGameDay = (int)(pastTime / (3600 * 24)) + 1;

                if (curLoggingGameDay > lastLogginGameDay)//当前游戏天数大于记录的游戏天数，新的一天
                {
                    //每日重置
                    Singleton<CNBDataMananger>.Instance.CurDayPlayGames = 0;

                    //清空当日免费升级信息
                    Singleton<CNBDataMananger>.Instance.SetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), 0);
                    Singleton<CNBDataMananger>.Instance.SetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), 0);
                    //清空上次升级类型
                    Singleton<CNBDataMananger>.Instance.SetFreeUpgradeAppearLastType(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), string.Empty);
                }
                // Written even when it is not larger, so a backward-moving clock can lower
                // GameDay.
                Singleton<CNBDataMananger>.Instance.GameDay = curLoggingGameDay;

                // Logs on every entry that happens while GameDay is 2, not just the first one.
                if (Singleton<CNBDataMananger>.Instance.GameDay == 2)
                {
                    Singleton<EventLogger>.Instance.LogEvent("second_player_info", "level", MonoSingleton<BelmeRixData>.Instance.GameLevel.ToString(), null);
                }
            }



            var firebootDateTime = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(firstBootTime));//最初启动时间
            var curDateTime = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(curTime));//当前时间
            var lastLogginReallyInstallDay = Singleton<CNBDataMananger>.Instance.ReallyInstallDay;//玩家上一次启动的游戏日期（以实际时间记录）

            //按自然日计算的安装天数
            var realCurLoggingGameDay = (curDateTime.Date - firebootDateTime.Date).Days + 1;

            if (realCurLoggingGameDay > lastLogginReallyInstallDay)//当前游戏天数大于记录的游戏天数，新的一天
            {
                Singleton<CNBDataMananger>.Instance.ReallyInstallDay = realCurLoggingGameDay;
                Singleton<CNBDataMananger>.Instance.CurReallyDayEnterGameTimes = 1;
            }
            else
            {
                // A repeat entry on the same calendar day (or an earlier one) only adds to that
                // day's count.
                Singleton<CNBDataMananger>.Instance.CurReallyDayEnterGameTimes++;
            }

            //入口进入游戏
            Singleton<CNBDataMananger>.Instance.EnterGameTimes += 1;
        }
        else
        {
            // On the first run, no counters change, including EnterGameTimes; the stamp is saved
            // at once so a crash does not lose it.
            PlayerPrefs.SetString(KEY_FIRST_ENTER_TIME, curTime.ToString());
            PlayerPrefs.Save();
        }
    }
}
