/*
 * Start-up tests cover the loading bar widening over 0.1 s, the setup filling the level table
 * before the home view replaces the loading view, and the no-network view with its retry while
 * Client.Unreachable is set.
 */
using BelmeRix;
using CNBView;
using GiftUnityNetwork;
using UnityEngine;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void TheStartOpensTheLoadingViewAndItsBarGrows()
    {
        using (GameRun game = new GameRun())
        {
            game.Seconds(0.1f);
            Assert.NotNull(GameRun.Find<CNBLoadingView>());
            RectTransform process = (RectTransform)GameObject.Find("Process").transform;
            float width = process.sizeDelta.x;
            game.Seconds(0.1f);
            Assert.True(process.sizeDelta.x > width);
        }
    }

    [Fact]
    public void TheSetupLoadsTheTablesAndTheMainSceneShowsTheHomeView()
    {
        // The static table is cleared first, so NotEmpty proves this run loaded it; GameRun's
        // reset clears singletons and the notification center but not this field.
        BelmeRixDataSetting.LevelBrickCountControllDic = null;
        using (GameRun game = new GameRun())
        {
            game.Until(() => GameRun.Find<CNBHomeView>() != null);
            Assert.Null(GameRun.Find<CNBLoadingView>());
            Assert.NotNull(GameRun.Find<BelmeRixController>());
            Assert.NotEmpty(BelmeRixDataSetting.LevelBrickCountControllDic);
        }
    }

    [Fact]
    public void WithoutTheServerTheNoNetworkViewShowsAndRetryRunsTheSetupAgain()
    {
        using (GameRun game = new GameRun())
        {
            Client.Unreachable = true;
            game.Until(() => GameObject.Find("NoNetworkView") != null);
            game.Seconds(0.5f);
            game.Click("RetryBtn");
            // Retry hides the view. The setup then fails again and the view returns while the
            // loading view is still up. Only once the server is reachable does retry lead home.
            game.Until(() => GameObject.Find("NoNetworkView") == null);
            game.Until(() => GameObject.Find("NoNetworkView") != null);
            Assert.NotNull(GameRun.Find<CNBLoadingView>());
            Client.Unreachable = false;
            game.Seconds(0.5f);
            game.Click("RetryBtn");
            game.Until(() => GameRun.Find<CNBHomeView>() != null);
        }
    }
}
