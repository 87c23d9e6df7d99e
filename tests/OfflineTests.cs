/*
 * Offline tests cover the time spent away from the game. AwayFor imitates a trip to the
 * background: it pauses, backdates the saved offline time and resumes. The tests check vitality
 * refilled at one point per 180 s, offline coins paid in bands through their popup, absences and
 * ad returns that pay nothing, and on a later launch a two-hour cap with a video that doubles the
 * sum.
 */
using CNBData;
using CNBRoot;
using CNBView;
using UnityEngine;
using Xunit;

public class OfflineTests
{
    private static void AtHome(GameRun game)
    {
        game.Until(() => GameRun.Find<CNBHomeView>() != null);
        game.Seconds(0.5f);
    }

    // The app goes to the background, the saved time is moved `seconds` back, and it comes back.
    private static void AwayFor(long seconds)
    {
        EngineHost.Pause();
        // The time is written after Pause, so any time stored when pausing is replaced before
        // Resume reads it.
        CNBPrefsHelper.Instance.SaveValue(CNBOfflineDataManager.UNITY_CNB_OFFLINE_TIME, (TimeUtils.GetCurrentUTSeconds() - seconds).ToString());
        EngineHost.Resume();
    }

    [Fact]
    public void ComingBackAfterAPausePaysTheBandsInThePopupAndRefillsVitality()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            CNBDataMananger.Instance.Vitality = 50;
            int coins = CNBDataMananger.Instance.Coin;
            // 100 minutes: 30 * 8 + 30 * 5 + 30 * 2 + 10 * 1; one vitality point each 180 s.
            AwayFor(100 * 60 + 30);
            // The absence is 6030 s, which gives 6030 / 180 = 33.5, so 33 points are added to 50
            // for 83. The extra 30 s pay no coin.
            Assert.Equal(83, CNBDataMananger.Instance.Vitality);
            game.Seconds(1f);
            Assert.Contains("OfflineCoins \"+ 460\"", game.Screen());
            game.Click("CollectBtn");
            // Until fails if the popup takes more than 5 s to close.
            game.Until(() => GameRun.Find<CNBOfflineCoinView>() == null, 5f);
            Assert.Equal(coins + 460, CNBDataMananger.Instance.Coin);
            Assert.False(CNBOfflineDataManager.Instance.HasOfflineCoins());
        }
    }

    [Fact]
    public void TheNotPausedCallbackAtTheStartLeavesOneVitalityPointEachThreeMinutes()
    {
        using (GameRun game = new GameRun())
        {
            AtHome(game);
            CNBDataMananger.Instance.Vitality = 50;
            // As Unity does when the app starts, the engine says the app is not paused.
            EngineHost.Resume();
            game.Seconds(200f);
            Assert.Equal(51, CNBDataMananger.Instance.Vitality);
        }
    }

    [Fact]
    public void ShortAbsencesAndReturnsFromAnAdPayNoCoins()
    {
        using (GameRun game = new GameRun())
        {
            AtHome(game);
            // 70 s away pays no coins.
            AwayFor(70);
            Assert.False(CNBOfflineDataManager.Instance.HasOfflineCoins());
            // A video played to its end, then the return from it.
            CNBADShowManager.Instance.ShowVideo("global", (rewarded, played) => { });
            game.Seconds(0.1f);
            // The 600 s away that includes the ad return pays nothing, and the ad flag is cleared.
            // The next 600 s pay 10 minutes × 8 = 80 from the first band.
            AwayFor(600);
            Assert.False(CNBOfflineDataManager.Instance.HasOfflineCoins());
            Assert.False(CNBADShowManager.Instance.IsAdShowing);
            AwayFor(600);
            Assert.Equal(80, CNBOfflineDataManager.Instance.OfflineCoins());
        }
    }

    [Fact]
    public void ALaunchHoursLaterOpensTheBonusCappedAtTwoHoursAndTheVideoDoublesIt()
    {
        using (GameRun game = new GameRun())
        {
            AtHome(game);
            int coins = CNBDataMananger.Instance.Coin;
            // The value is saved right after Restart, before any frame runs, so the setup reads
            // it.
            game.Restart();
            // Before the setup runs: the time saved at the quit lies five hours back.
            CNBPrefsHelper.Instance.SaveValue(CNBOfflineDataManager.UNITY_CNB_OFFLINE_TIME, (TimeUtils.GetCurrentUTSeconds() - 5 * 3600).ToString());
            AtHome(game);
            // Five hours are capped at 120 minutes: 30 × 8 + 30 × 5 + 30 × 2 + 30 × 1 = 480, and
            // the double button pays 960.
            Assert.Contains("OfflineCoins \"+ 480\"", game.Screen());
            Assert.Contains("Multiple \"x2\"", game.Screen());
            game.Click("GetDoubleBtn");
            game.Until(() => GameRun.Find<CNBOfflineCoinView>() == null, 5f);
            Assert.Equal(coins + 960, CNBDataMananger.Instance.Coin);
        }
    }
}
