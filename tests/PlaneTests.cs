/*
 * Plane tests cover buying skin 219 with coins or diamonds and stepping between planes at home.
 * They check that the plane shown is kept across relaunches, that the upgrade window closes with
 * its back button, and that fire-speed handlers go away with closed views. They also check that an
 * unbought plane left on show reverts at a quit, and that skin offers follow fire-speed levels.
 * Shown returns the name of the first active plane model under HomePage/PlaneContainer, which
 * carries the "(Clone)" suffix Unity gives instantiated objects.
 */
using BelmeRix;
using System;
using System.Reflection;
using BelmeRixGunCarriage;
using CNBData;
using CNBView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlaneTests
{
    private static string Shown()
    {
        return GameObject.Find("HomePage/PlaneContainer").GetComponentsInChildren<CNBGunCarriageModel>(false)[0].name;
    }

    [Fact]
    public void ALockedPlaneBoughtWithCoinsIsSteppedToAtHomeAndTheShownOneIsKeptAfterARestart()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            // No next-plane button is shown at home before a second plane is bought.
            Assert.Null(GameObject.Find("NextPlaneBtn"));
            BelmeRixData.Instance.GameLevel = 3;
            CNBDataMananger.Instance.Coin = 1000;
            game.Click("PlaneTab");
            game.Seconds(0.5f);
            // Turning the fire toggle on should spawn preview bullets under the planes page's
            // BulletLauncher.
            game.Click("FireToggle");
            game.Seconds(0.5f);
            Assert.True(GameObject.Find("PlanePage/BulletLauncher").transform.childCount > 0);

            game.Click("NextBtn");
            // With 1000 coins the buy fails: coins, the unlocked list and the current plane (218)
            // stay as they were, and the store tab is selected instead.
            game.Click("CoinBtn");
            Assert.Equal(1000, CNBDataMananger.Instance.Coin);
            Assert.DoesNotContain(219, CNBSkinManager.Instance.UnlockedSkinIdList);
            Assert.Equal(218, CNBDataMananger.Instance.CurrentCannonIDIndex);
            Assert.True(GameObject.Find("StoreTab").GetComponent<Toggle>().isOn);
            CNBDataMananger.Instance.Coin = 2000;
            game.Click("PlaneTab");
            game.Seconds(0.5f);
            game.Click("CoinBtn");
            // With 2000 coins the buy succeeds and costs 1500, leaving 500.
            Assert.Equal(500, CNBDataMananger.Instance.Coin);
            Assert.Contains(219, CNBSkinManager.Instance.UnlockedSkinIdList);

            game.Click("HomeTab");
            game.Seconds(0.5f);
            // At home the bought plane 219 is shown. The last-plane button steps back to 218, and
            // each relaunch shows whichever plane was chosen last.
            Assert.Equal("CNBGunCarriageModel219(Clone)", Shown());
            game.Click("LastPlaneBtn");
            Assert.Equal("CNBGunCarriageModel218(Clone)", Shown());
            game.Restart();
            game.Home();
            Assert.Equal("CNBGunCarriageModel218(Clone)", Shown());
            game.Click("NextPlaneBtn");
            game.Restart();
            game.Home();
            Assert.Equal("CNBGunCarriageModel219(Clone)", Shown());
            Assert.Equal(219, CNBDataMananger.Instance.CurrentCannonSkinID);
        }
    }

    [Fact]
    public void TheUpgradeWindowUnlocksOnlyWhenLevelOrDiamondsSufficeAndItsBackButtonClosesIt()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            game.Click("UpgradeBtn");
            game.Seconds(1f);
            Assert.True(WindowManager.GetView("CNBPlaneUpgradeView"));
            // Coins alone do not buy skin 219 in this window, with the level at its start value.
            CNBDataMananger.Instance.Coin = 100000;
            game.Click("NextBtn");
            game.Click("CoinBtn");
            Assert.Equal(100000, CNBDataMananger.Instance.Coin);
            CNBDataMananger.Instance.Diamond = 59;
            // 59 diamonds are refused. 60 buys the skin and cost all 60.
            game.Click("DiamondBtn");
            Assert.Equal(59, CNBDataMananger.Instance.Diamond);
            Assert.DoesNotContain(219, CNBSkinManager.Instance.UnlockedSkinIdList);
            CNBDataMananger.Instance.Diamond = 60;
            game.Click("DiamondBtn");
            Assert.Equal(0, CNBDataMananger.Instance.Diamond);
            Assert.Contains(219, CNBSkinManager.Instance.UnlockedSkinIdList);

            game.Click("BackBtn");
            game.Seconds(1f);
            Assert.False(WindowManager.GetView("CNBPlaneUpgradeView"));
            // No object named DALTALINPlaneUpgradeView remains either.
            Assert.Null(GameObject.Find("DALTALINPlaneUpgradeView"));
            // Back on the home view, whose buttons work.
            Assert.NotNull(GameRun.Find<CNBHomeView>());
            game.Click("MapBtn");
            game.Seconds(1f);
            Assert.NotNull(GameObject.Find("PNBMapView"));
        }
    }

    /// <summary>
    /// Reads the private OnFireSpeedChange delegate by reflection and counts its subscribers; a
    /// null delegate counts as 0.
    /// </summary>
    private static int FireSpeedHandlers()
    {
        FieldInfo field = typeof(BelmeRixData).GetField("OnFireSpeedChange", BindingFlags.Instance | BindingFlags.NonPublic);
        Delegate handlers = (Delegate)field.GetValue(BelmeRixData.Instance);
        return handlers == null ? 0 : handlers.GetInvocationList().Length;
    }

    [Fact]
    public void ClosedPlaneViewsNoLongerListenToTheFireSpeed()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            int handlers = FireSpeedHandlers();
            game.Click("UpgradeBtn");
            game.Seconds(1f);
            game.Click("BackBtn");
            game.Seconds(1f);
            Assert.NotNull(GameRun.Find<CNBHomeView>());
            // After the upgrade view opens and closes, the count must equal the count before it
            // opened.
            Assert.Equal(handlers, FireSpeedHandlers());
        }
    }

    [Fact]
    public void ALockedPlaneLeftOnShowInThePlanesPageIsNotTheCurrentOneAfterAQuit()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            game.Click("PlaneTab");
            game.Seconds(0.5f);
            game.Click("NextBtn");
            // Stepping to the unbought plane makes it current, but a quit puts 218 back, and the
            // relaunch shows 218.
            Assert.Equal(219, CNBDataMananger.Instance.CurrentCannonSkinID);
            EngineHost.Quit();
            Assert.Equal(218, CNBDataMananger.Instance.CurrentCannonSkinID);
            game.Restart();
            game.Home();
            Assert.Equal("CNBGunCarriageModel218(Clone)", Shown());
        }
    }

    [Fact]
    public void EachFireSpeedLevelThatReachesASkinOffersItUntilItIsClaimed()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            // UpgradeFunction is called five times, once for each level from 2 to 6.
            for (int level = 2; level <= 6; level++)
            {
                BelmeRixData.Instance.UpgradeFunction(CNBUpgradeManager.GameUpgradeType.fire_speed);
            }
            game.Seconds(0.1f);
            Assert.Contains("Name \"cnb_map_2\"", game.Screen());
            // Claiming the offer unlocks skin 102 and closes the unlock view. One more level then
            // offers the next skin.
            game.Click("GetBtn");
            Assert.Contains(102, CNBSkinManager.Instance.UnlockedSkinIdList);
            Assert.Null(GameObject.Find("CNBUnlockMapView"));
            BelmeRixData.Instance.UpgradeFunction(CNBUpgradeManager.GameUpgradeType.fire_speed);
            game.Seconds(0.1f);
            Assert.Contains("Name \"cnb_bullet_3\"", game.Screen());
        }
    }
}
