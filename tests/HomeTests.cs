/*
 * Home-screen tests start the game through GameRun, wait for CNBHomeView, and read back the screen
 * dump, found objects and saved data. They cover the counters shown, the tabs and page view, the
 * settings and remove-ads buttons, the arrival popups and the Escape key. AtHome only waits for
 * the view plus half a second and leaves popups open. GameRun.Home also clicks every CloseBtn it
 * finds, so the popup test uses AtHome to see them.
 */
using CNBData;
using CNBView;
using GiftCore.Iap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    private static void AtHome(GameRun game)
    {
        game.Until(() => GameRun.Find<CNBHomeView>() != null);
        game.Seconds(0.5f);
    }

    [Fact]
    public void TheHomeViewShowsTheSavedCountsAndItsTabsSettingsRemoveAdsAndLeaveDialogWork()
    {
        using (GameRun game = new GameRun())
        {
            AtHome(game);
            // The counts are set and the game is relaunched on the same save folder, so what is
            // shown afterwards comes from saved data.
            CNBDataMananger.Instance.Coin = 12345;
            CNBDataMananger.Instance.Diamond = 67;
            CNBDataMananger.Instance.Vitality = 42;
            game.Restart();
            AtHome(game);
            string screen = game.Screen();
            // 12345 coins are shown shortened to one decimal with a K, as 12.3K; vitality shows
            // against a maximum of 100.
            Assert.Contains("Num \"12.3K\"", screen);
            Assert.Contains("Num \"67\"", screen);
            Assert.Contains("Num \"42/100\"", screen);

            game.Click("StoreTab");
            game.Seconds(0.5f);
            CNBPageView pages = GameRun.Find<CNBPageView>();
            // The store is page 4 and the last page, so the scroll rect sits at position 1,
            // checked to three decimals. The tab group leaves Store on and Home off.
            Assert.Equal(4, pages.currentPageIndex);
            Assert.Equal(1f, pages.GetComponent<ScrollRect>().horizontalNormalizedPosition, 3);
            Assert.True(GameObject.Find("StoreTab").GetComponent<Toggle>().isOn);
            Assert.False(GameObject.Find("HomeTab").GetComponent<Toggle>().isOn);

            game.Click("SettingBtn");
            Assert.NotNull(GameObject.Find("CNBSettingView"));
            game.Click("CloseBtn");
            game.Seconds(1f);
            Assert.Null(GameObject.Find("CNBSettingView"));

            // Without a paid purchase the remove-ads click changes nothing: the button stays,
            // isNoAds stays false and coins are untouched.
            game.Click("NoAdBtn");
            game.Seconds(1f);
            Assert.NotNull(GameObject.Find("NoAdBtn"));
            Assert.False(CNBDataMananger.Instance.isNoAds);
            Assert.Equal(12345, CNBDataMananger.Instance.Coin);

            // With no popup open, Escape brings up the leave dialog.
            EngineHost.Key(KeyCode.Escape);
            game.Seconds(0.1f);
            Assert.NotNull(GameObject.Find("PNBLeaveGameView"));
        }
    }

    [Fact]
    public void SwipingToThePlanesPageSelectsItsTabAloneAndTheHomeTabBringsTheHomePageBack()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            // A drag from x 900 to 300, 600 px to the left, moves one page from home (index 2) to
            // the planes page (index 3). Only that tab is on, and the home tab's image is
            // disabled.
            EngineHost.Touch(900, 1200);
            EngineHost.Drag(700, 1200);
            EngineHost.Drag(300, 1200);
            EngineHost.Release();
            game.Seconds(1f);
            Assert.Equal(3, GameRun.Find<CNBPageView>().currentPageIndex);
            Assert.True(GameObject.Find("PlaneTab").GetComponent<Toggle>().isOn);
            Assert.False(GameObject.Find("HomeTab").GetComponent<Toggle>().isOn);
            Assert.False(GameObject.Find("HomeTab").GetComponent<Image>().enabled);
            game.Click("HomeTab");
            game.Seconds(1f);
            Assert.Equal(2, GameRun.Find<CNBPageView>().currentPageIndex);
        }
    }

    [Fact]
    public void ThePlanesDotStaysWhileCoinsCanStillBuyAnUpgradeWhateverTheDiamonds()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            Assert.NotNull(GameObject.Find("PlaneTab/Point"));
            // Diamonds go up and then down; the dot shown after Home must stay through both
            // changes.
            CNBDataMananger.Instance.Diamond = 10;
            CNBDataMananger.Instance.Diamond = 5;
            Assert.NotNull(GameObject.Find("PlaneTab/Point"));
        }
    }

    [Fact]
    public void TheSettingsToggleSwitchesVibrationOffForGood()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            game.Click("SettingBtn");
            Assert.True(GameObject.Find("VibrateToggle").GetComponent<Toggle>().isOn);
            // The click turns vibration off in the saved data, and after a relaunch both the
            // toggle and the flag stay off.
            game.Click("VibrateToggle");
            Assert.False(CNBDataMananger.Instance.VibrateStatu);
            game.Restart();
            game.Home();
            game.Click("SettingBtn");
            Assert.False(GameObject.Find("VibrateToggle").GetComponent<Toggle>().isOn);
            Assert.False(CNBDataMananger.Instance.VibrateStatu);
        }
    }

    [Fact]
    public void TheArrivalPopupsOpenOneAfterTheOtherOnceAndHoldBackTheLeaveDialog()
    {
        using (GameRun game = new GameRun())
        {
            // GameLevel is set before the home view opens; with it, the upgrade guide comes after
            // the daily reward and not together with it.
            BelmeRixData.Instance.GameLevel = 4;
            AtHome(game);
            Assert.NotNull(GameObject.Find("CNBDailyRewardView"));
            Assert.Null(GameObject.Find("PNBUpgradeGuideView"));
            // While an arrival popup is open, Escape does not open the leave dialog.
            EngineHost.Key(KeyCode.Escape);
            game.Seconds(0.1f);
            Assert.Null(GameObject.Find("PNBLeaveGameView"));

            game.Click("CloseBtn");
            game.Seconds(1f);
            Assert.Null(GameObject.Find("CNBDailyRewardView"));
            Assert.NotNull(GameObject.Find("PNBUpgradeGuideView"));
            game.Click("CloseBtn");
            game.Seconds(1f);
            Assert.Null(GameObject.Find("PNBUpgradeGuideView"));

            // After a relaunch neither popup comes back.
            game.Restart();
            AtHome(game);
            Assert.Null(GameObject.Find("CNBDailyRewardView"));
            Assert.Null(GameObject.Find("PNBUpgradeGuideView"));
        }
    }

    [Fact]
    public void ARemoveAdsPurchaseThatIsPaidHidesTheButtonForGood()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            // PaidByTest makes the purchase succeed, so isNoAds is set, the button goes away and
            // stays hidden after a relaunch.
            IapManager.Instance.PaidByTest = true;
            game.Click("NoAdBtn");
            game.Seconds(0.5f);
            Assert.True(CNBDataMananger.Instance.isNoAds);
            Assert.Null(GameObject.Find("NoAdBtn"));
            game.Restart();
            AtHome(game);
            Assert.Null(GameObject.Find("NoAdBtn"));
        }
    }
}
