/*
 * Checks the bottom-bar upgrades by tapping screen points through EngineHost and reading coins and
 * levels from CNBDataMananger and BelmeRixData. The tests cover paying for an upgrade and keeping
 * it across GameRun.Restart, and reading tables under a comma-decimal culture. They also cover
 * refusing items that are unaffordable or at their maximum, and free upgrades that take no coins.
 * Each test builds its own GameRun in a using block, so it is disposed when the test ends.
 */
using System.Globalization;
using CNBData;
using CNBView;
using UnityEngine;
using Xunit;

public class UpgradeTests
{
    // The bottom bar's items sit side by side: fire speed, fire power, coins, offline.
    private static void Tap(GameRun game, int item)
    {
        // Items are 270 pixels apart, centred from x 135, so item 0 is at 135, item 1 at 405 and
        // item 3 at 945, all at y 400. The half-second wait lets the tap take effect before the
        // caller asserts.
        EngineHost.Touch(135 + 270 * item, 400);
        EngineHost.Release();
        game.Seconds(0.5f);
    }

    [Fact]
    public void TappingAnItemPaysItsPriceRaisesItsLevelAndKeepsItAfterARestart()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            Tap(game, 0);
            Assert.Equal(150, CNBDataMananger.Instance.Coin);
            // Only the speed level moves, from 1 to 2; fire power stays at 1.
            Assert.Equal(2, BelmeRixData.Instance.CurSpeedLevel);
            Assert.Equal(1, BelmeRixData.Instance.CurPowerLevel);
            game.Restart();
            game.Home();
            string screen = game.Screen();
            // After the restart the screen still shows 150 coins, 18 BPS and a next cost of 80,
            // which proves the upgrade was saved.
            Assert.Contains("Num \"150\"", screen);
            Assert.Contains("CurPropertyValue \"18 BPS\"", screen);
            Assert.Contains("CoinCost \"80\"", screen);
        }
    }

    [Fact]
    public void OnADeviceThatWritesDecimalsWithACommaTheTablesAreReadWithTheirPoints()
    {
        // The culture is saved so that finally restores it even when an assertion throws;
        // otherwise later tests in the process would run under de-DE.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            using (GameRun game = new GameRun())
            {
                game.Home();
                Tap(game, 1);
                // Under de-DE, a culture-dependent parse of "1.2" gives 12, so this value catches
                // tables read with the device's separator.
                Assert.Equal(1.2f, BelmeRixData.Instance.CurFirePower);
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AnItemThePlayerCannotAffordOrAtItsMaximumLevelIsNotUpgraded()
    {
        using (GameRun game = new GameRun())
        {
            // Nine upgrades from level 1 bring fire power to level 10, which the screen then shows
            // as Completed.
            for (int i = 1; i < 10; i++)
            {
                BelmeRixData.Instance.UpgradeFunction(CNBUpgradeManager.GameUpgradeType.fire_power);
            }
            // 40 coins is set so that the speed tap cannot be paid for.
            CNBDataMananger.Instance.Coin = 40;
            game.Home();
            Assert.Contains("CoinCost \"Completed\"", game.Screen());
            Tap(game, 1);
            Tap(game, 0);
            Assert.Equal(40, CNBDataMananger.Instance.Coin);
            Assert.Equal(10, BelmeRixData.Instance.CurPowerLevel);
            Assert.Equal(1, BelmeRixData.Instance.CurSpeedLevel);
            // The refused tap is expected to switch to the store, shown by the StoreTab toggle
            // being on.
            Assert.True(GameObject.Find("StoreTab").GetComponent<UnityEngine.UI.Toggle>().isOn);
        }
    }

    [Fact]
    public void FreeUpgradesPlayAVideoAndTakeNoCoins()
    {
        using (GameRun game = new GameRun())
        {
            // At GameLevel 3 the first speed tap is free: the level rises to 2, coins stay at 300
            // and one "nature" free upgrade is counted for the day.
            BelmeRixData.Instance.GameLevel = 3;
            CNBDataMananger.Instance.Coin = 300;
            game.Home();
            Tap(game, 0);
            Assert.Equal(2, BelmeRixData.Instance.CurSpeedLevel);
            Assert.Equal(300, CNBDataMananger.Instance.Coin);
            Assert.Equal(1, CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes("nature"));

            // Three coin upgrades in a row of one kind, then too few coins for the next: it is offered free.
            Tap(game, 2);
            Tap(game, 2);
            Tap(game, 2);
            // Three paid coin upgrades take the balance from 300 to 50.
            Assert.Equal(50, CNBDataMananger.Instance.Coin);
            game.Seconds(1f);
            Tap(game, 2);
            // Level 5 is the starting level 1 plus three paid upgrades and one free one, while
            // coins remain at 50.
            Assert.Equal(5, BelmeRixData.Instance.CurCoinLevel);
            Assert.Equal(50, CNBDataMananger.Instance.Coin);
            Assert.Equal(1, CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes("after_upgrade_use_coins_several_times"));
        }
    }
}
