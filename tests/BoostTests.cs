/*
 * Three tests check the timed boosts kept by CNBTimeLimitAdditionFunctionManager by driving the
 * game through GameRun and EngineHost. The first checks that a boost counts down only while a
 * round is played, and that neither the in-game pause nor an app pause uses it up. The second
 * checks that the offline time saved with a boost is taken off on the next launch. The third
 * checks that a shield left at a quit makes the plane invincible on launch with nothing containing
 * "Exception" written to the error stream. Each test owns one GameRun in a using block, so its
 * save folder is deleted when the test ends.
 */
using System;
using System.IO;
using BelmeRix;
using CNBData;
using CNBView;
using UnityEngine;
using Xunit;
using Boost = CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType;

public class BoostTests
{
    [Fact]
    public void ABoostCountsDownOnlyWhileGamingAndOutlastsAnAppPause()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            game.Click("MapBtn");
            game.Seconds(1f);
            game.Click("Level1");
            game.Until(() => BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Gaming, 10f);
            // No brick ends the round in these seconds.
            game.Seconds(0.1f);
            // The plane goes on the invincible layer before the waits of several seconds below,
            // during which the round is expected to stay in play.
            CNBGunCarriage.Instance.ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
            CNBTimeLimitAdditionFunctionManager boosts = CNBTimeLimitAdditionFunctionManager.Instance;
            float speed = BelmeRixData.Instance.GetGamingCurFireSpeed();
            // As tools picked up while gaming: fire speed for three seconds, the magnet for six.
            boosts.AddAdditionFunctionTime(Boost.FireSpeed, 0.05f, true);
            boosts.AddAdditionFunctionTime(Boost.MagnetForce, 0.1f, true);
            // Added amounts count 60 s per unit, so 0.05 gives 3 s and 0.1 gives 6 s; the second
            // test's 1 → 60 s shows the same scale. While it runs, the fire-speed boost doubles
            // the rate BelmeRixData reports.
            Assert.Equal(speed * 2, BelmeRixData.Instance.GetGamingCurFireSpeed());
            game.Seconds(3.1f);
            Assert.Equal(speed, BelmeRixData.Instance.GetGamingCurFireSpeed());
            // After 3.1 of its 6 s the magnet has about 3 s left; the 3 s added here bring the
            // whole-second count to 6.
            boosts.AddAdditionFunctionTime(Boost.MagnetForce, 0.05f, true);
            Assert.Equal(6, boosts.AdditionFunctionRemainSeconds(Boost.MagnetForce));

            // The in-game pause, the 3 s spent in it and the app pause with resume must all leave
            // the magnet at 6.
            game.Click("PauseBg");
            game.Seconds(3f);
            EngineHost.Pause();
            EngineHost.Resume();
            Assert.Equal(6, boosts.AdditionFunctionRemainSeconds(Boost.MagnetForce));
            game.Click("ResumeBtn");
            // Only after the round resumes does time count again: 1.1 s takes it from 6 to 5, and
            // the fire-speed boost's 3 s ran out before this step.
            game.Seconds(1.1f);
            Assert.Equal(5, boosts.AdditionFunctionRemainSeconds(Boost.MagnetForce));
            Assert.Equal(0, boosts.AdditionFunctionRemainSeconds(Boost.FireSpeed));
        }
    }

    [Fact]
    public void ABoostLeftAtAPauseOfTheAppLosesTheTimeAwayOnTheNextLaunch()
    {
        using (GameRun game = new GameRun())
        {
            game.Until(() => GameRun.Find<CNBHomeView>() != null);
            // As a tool picked up outside a round: the time is kept, not counted.
            CNBTimeLimitAdditionFunctionManager.Instance.AddAdditionFunctionTime(Boost.MagnetForce, 1f, false);
            game.Seconds(2f);
            // Two seconds outside a round leave the full 60 s.
            Assert.Equal(60, CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionRemainSeconds(Boost.MagnetForce));
            EngineHost.Pause();
            CNBPrefsHelper.Instance.SaveToDisk();
            game.Restart();
            // The offline time saved for the boost, read under its prefix plus the enum name, is
            // moved 20 s back after the restart, so the relaunch finds 60 − 20 = 40 s; the range
            // allows one second to tick during the 0.1 s wait.
            long away = TimeUtils.GetCurrentUTSeconds() - 20;
            CNBPrefsHelper.Instance.SaveValue("UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME" + Boost.MagnetForce, away.ToString());
            game.Seconds(0.1f);
            Assert.InRange(CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionRemainSeconds(Boost.MagnetForce), 39, 40);
            Assert.Equal(2f, CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(Boost.MagnetForce));
        }
    }

    [Fact]
    public void AShieldLeftAtTheQuitMakesThePlaneInvincibleOnTheNextLaunchWithoutAFault()
    {
        using (GameRun game = new GameRun())
        {
            game.Until(() => GameRun.Find<CNBHomeView>() != null);
            CNBTimeLimitAdditionFunctionManager.Instance.AddAdditionFunctionTime(Boost.Shield, 1f, false);
            EngineHost.Pause();
            CNBPrefsHelper.Instance.SaveToDisk();
            // Console.Error is swapped for a StringWriter during the relaunch so that any
            // exception text can be searched afterwards; the finally block restores it even when
            // Until fails.
            TextWriter console = Console.Error;
            StringWriter errors = new StringWriter();
            Console.SetError(errors);
            try
            {
                game.Restart();
                game.Until(() => GameRun.Find<CNBHomeView>() != null);
            }
            finally
            {
                Console.SetError(console);
            }
            Assert.DoesNotContain("Exception", errors.ToString());
            Assert.Equal(BelmeRixController.CNBGunCarriageInvincibleLayer, CNBGunCarriage.Instance.gameObject.layer);
        }
    }
}
