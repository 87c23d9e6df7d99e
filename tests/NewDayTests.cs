/*
 * Checks that a relaunch on the same day keeps the game day and the daily counters, and that
 * moving the saved first_enter_time back starts day 2 with the counters cleared and the daily
 * reward offered again.
 */
using CNBData;
using UnityEngine;
using Xunit;

public class NewDayTests
{
    [Fact]
    public void ALaunchADayLaterStartsANewGameDayAndClearsTheDailyCounters()
    {
        using (GameRun game = new GameRun())
        {
            game.Seconds(0.1f);
            Assert.True(CNBDailyFunctionDataManager.Instance.CanShowDailyReward(false));
            CNBDailyFunctionDataManager.Instance.DailyPlayTimes = 2;
            CNBDataMananger.Instance.CurDayPlayGames = 2;
            CNBDataMananger.Instance.SetCurDayFreeUpgradeTimes("nature", 1);
            game.Restart();
            game.Seconds(0.1f);
            // On the second launch of the same day the day stays 1, the counters keep their values
            // and the reward is not offered.
            Assert.Equal(1, CNBDataMananger.Instance.GameDay);
            Assert.Equal(2, CNBDataMananger.Instance.CurDayPlayGames);
            Assert.Equal(2, CNBDailyFunctionDataManager.Instance.DailyPlayTimes);
            Assert.False(CNBDailyFunctionDataManager.Instance.CanShowDailyReward(true));
            long first = long.Parse(PlayerPrefs.GetString("first_enter_time"));
            // 25 × 3600 = 90000 s back puts the first entry more than a day ago.
            PlayerPrefs.SetString("first_enter_time", (first - 25 * 3600).ToString());
            PlayerPrefs.Save();
            game.Restart();
            game.Seconds(0.1f);
            Assert.Equal(2, CNBDataMananger.Instance.GameDay);
            Assert.Equal(0, CNBDataMananger.Instance.CurDayPlayGames);
            Assert.Equal(0, CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes("nature"));
            Assert.Equal(0, CNBDailyFunctionDataManager.Instance.DailyPlayTimes);
            Assert.True(CNBDailyFunctionDataManager.Instance.CanShowDailyReward(true));
            // Three launches over two game days give a count of 2.
            Assert.Equal(2, CNBDataMananger.Instance.EnterGameTimes);
        }
    }
}
