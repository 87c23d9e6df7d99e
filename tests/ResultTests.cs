/*
 * Plays levels to their end screens and checks rewards, revivals, pausing and the way back home.
 * StartLevel opens a level from home. Win fills the level's progress at once through the
 * controller and waits for the result view. Lose leaves the plane unsteered until a brick reaches
 * it. ToBottomButtons gets past the first result buttons to PlayBtn. The tests chain these,
 * changing diamonds, coins, the saved level or a remote config value in between, and read labels
 * and the shared data managers.
 */
using System;
using BelmeRix;
using CNBData;
using CNBView;
using GiftClient;
using PNBRank;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResultTests
{
    private static BelmeRixController Controller
    {
        get { return BelmeRixController.Instance; }
    }

    /// <summary>
    /// Home, then map, then level button, then up to ten seconds of waiting for Gaming.
    /// </summary>
    private static void StartLevel(GameRun game, string level)
    {
        game.Home();
        game.Click("MapBtn");
        game.Seconds(1f);
        game.Click(level);
        game.Until(() => Controller.CurGameStatus == BelmeRixStatus.Gaming, 10);
    }

    /// <summary>The level's bricks are all dealt (as breaking them does) before the first wave comes.</summary>
    private static void Win(GameRun game)
    {
        // Passing MaxSmallBrickCount counts every small brick at once, as if all had been broken.
        // The extra 1.1 s gives the result view time before its labels are read.
        Controller.ChangeUpGradeProcess(CNBBrickLauncher.Instance.MaxSmallBrickCount);
        game.Until(() => GameObject.Find("CNBLevelUpResultView") != null, 10);
        game.Seconds(1.1f);
    }

    /// <summary>The plane stays where it is until a brick reaches it.</summary>
    private static void Lose(GameRun game)
    {
        // Nothing steers the plane, so waiting up to 60 s for the state to leave Gaming means
        // waiting for a brick to reach it.
        game.Until(() => Controller.CurGameStatus != BelmeRixStatus.Gaming, 60);
    }

    private static void ToBottomButtons(GameRun game)
    {
        // When NormalBtn is shown, it is clicked and 2.5 s pass; either way PlayBtn must be on
        // screen afterwards.
        if (GameObject.Find("NormalBtn") != null)
        {
            game.Click("NormalBtn");
            game.Seconds(2.5f);
        }
        Assert.NotNull(GameObject.Find("PlayBtn"));
    }

    private static bool Interactable(string name)
    {
        // Throws if the object or its Button is missing.
        return GameObject.Find(name).GetComponent<Button>().interactable;
    }

    [Fact]
    public void AWonLevelUnlocksTheNextPaysTheMultipliedRewardAndGoesOn()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game, "Level1");
            // Starting Level1 leaves 97 vitality. Winning raises it to 107, and starting Level2
            // lowers it to 104.
            Assert.Equal(97, CNBDataMananger.Instance.Vitality);
            // The 40 coins earned in the round become the base reward shown in the result view.
            Controller.AddCoin(40);
            Win(game);
            Assert.Equal(2, BelmeRixData.Instance.GameLevel);
            Assert.Equal(107, CNBDataMananger.Instance.Vitality);
            Assert.Equal(BelmeRixStatus.UpGrade, Controller.CurGameStatus);
            Assert.Null(GameObject.Find("RateUs"));
            Assert.Equal("40", GameObject.Find("BaseCoins").GetComponent<Text>().text);
            // Multiple reads like x3, so Substring(1) drops the leading character before parsing.
            int multiple = int.Parse(GameObject.Find("Multiple").GetComponent<Text>().text.Substring(1));
            Assert.True(multiple > 1);

            game.Click("DoubleBtn");
            game.Seconds(2.5f);
            // DoubleBtn pays base times multiple on top of 200, for example 200 + 40 × 3 = 320 for
            // x3, and then the button goes.
            Assert.Equal(200 + 40 * multiple, CNBDataMananger.Instance.Coin);
            Assert.Null(GameObject.Find("DoubleBtn"));
            game.Click("PlayBtn");
            game.Until(() => Controller.CurGameStatus == BelmeRixStatus.Gaming, 5);
            game.Seconds(0.5f);
            Assert.Equal(2, Controller.CurrentGameLevel);
            Assert.Equal(104, CNBDataMananger.Instance.Vitality);
            Assert.Null(GameObject.Find("CNBLevelUpResultView"));
            Assert.NotNull(GameObject.Find("CNBScoreView"));
        }
    }

    [Fact]
    public void ALostRoundRevivesByDiamondsThenEndsInTheResultViewAndGoesHome()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game, "Level1");
            // 15 diamonds cover one revive at 10, as the offer's label shows, leaving 5.
            CNBDataMananger.Instance.Diamond = 15;
            Lose(game);
            game.Seconds(0.5f);
            Assert.Equal(BelmeRixStatus.Wait, Controller.CurGameStatus);
            Assert.Equal("10", GameObject.Find("DiamondNum").GetComponent<Text>().text);
            game.Click("DiamondBtn");
            Assert.Equal(5, CNBDataMananger.Instance.Diamond);
            Assert.Equal(BelmeRixStatus.Gaming, Controller.CurGameStatus);
            game.Seconds(1f);
            Assert.Null(GameObject.Find("CNBContinueView"));

            // The second loss shows no continue offer and goes straight to GameOver. The result
            // view shows the round's score, which must also be the best score and the rank score,
            // together with level 1.
            Lose(game);
            game.Until(() => GameObject.Find("BelmeRixResultView") != null, 5);
            game.Seconds(0.5f);
            Assert.Equal(BelmeRixStatus.GameOver, Controller.CurGameStatus);
            Assert.Null(GameObject.Find("CNBContinueView"));
            Assert.Null(GameObject.Find("CNBScoreView"));
            int score = (int)Controller.CurScore;
            Assert.Equal(score.ToString(), GameObject.Find("CurScore").GetComponent<Text>().text);
            Assert.Equal(score, BelmeRixData.Instance.BestScore);
            Assert.Equal("1", GameObject.Find("CurLevel").GetComponent<Text>().text);
            Assert.Equal(score, PNBRankManager.Instance.curRankScore);

            game.Seconds(1f);
            // From the result view, MapBtn returns the controller to Idle and closes the view;
            // BackBtn then goes home.
            ToBottomButtons(game);
            game.Click("MapBtn");
            game.Seconds(1f);
            Assert.Equal(BelmeRixStatus.Idle, Controller.CurGameStatus);
            Assert.Null(GameObject.Find("BelmeRixResultView"));
            game.Click("BackBtn");
            game.Seconds(1f);
            Assert.NotNull(GameRun.Find<CNBHomeView>());
        }
    }

    [Fact]
    public void PauseStopsTheRoundAndResumeBringsItBack()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game, "Level1");
            game.Seconds(0.5f);
            // Pausing puts the round in Wait with time stopped. Resuming sets Gaming at once, and
            // after 2.5 s time runs again and the pause view is gone.
            game.Click("PauseBg");
            game.Seconds(0.5f);
            Assert.NotNull(GameObject.Find("CNBPauseView"));
            Assert.Equal(BelmeRixStatus.Wait, Controller.CurGameStatus);
            Assert.Equal(0f, Time.timeScale);
            game.Click("ResumeBtn");
            Assert.Equal(BelmeRixStatus.Gaming, Controller.CurGameStatus);
            game.Seconds(2.5f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find("CNBPauseView"));
        }
    }

    [Fact]
    public void TheReviveOfferNeedsRevivalsLeftIsMadeOnceADeathAndDecliningEndsTheRound()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game, "Level1");
            // 5 diamonds are under the 10 a revive takes, so only the video button can be used,
            // and SkipBtn ends the round.
            CNBDataMananger.Instance.Diamond = 5;
            Lose(game);
            game.Seconds(0.5f);
            Assert.False(Interactable("DiamondBtn"));
            Assert.True(Interactable("VideoBtn"));
            game.Click("SkipBtn");
            Assert.Equal(BelmeRixStatus.GameOver, Controller.CurGameStatus);
            game.Until(() => GameObject.Find("BelmeRixResultView") != null, 5);

            game.Seconds(1f);
            ToBottomButtons(game);
            game.Click("PlayBtn");
            game.Until(() => Controller.CurGameStatus == BelmeRixStatus.Gaming, 5);
            Lose(game);
            game.Seconds(0.5f);
            // In the second round the revive counter reads 0, yet the video still revives and no
            // diamonds are spent.
            Assert.Equal("0", GameObject.Find("RevivalTimes").GetComponent<Text>().text);
            game.Click("VideoBtn");
            game.Seconds(0.1f);
            Assert.Equal(BelmeRixStatus.Gaming, Controller.CurGameStatus);
            Assert.Equal(5, CNBDataMananger.Instance.Diamond);

            // A further loss in that same round, even with 50 diamonds, skips the offer and ends
            // in GameOver.
            CNBDataMananger.Instance.Diamond = 50;
            Lose(game);
            Assert.Equal(BelmeRixStatus.GameOver, Controller.CurGameStatus);
            game.Until(() => GameObject.Find("BelmeRixResultView") != null, 5);
            Assert.Null(GameObject.Find("CNBContinueView"));

            game.Seconds(1f);
            ToBottomButtons(game);
            game.Click("PlayBtn");
            game.Until(() => Controller.CurGameStatus == BelmeRixStatus.Gaming, 5);
            // In a new round, Show(false) called twice in a row brings up the diamond offer, and
            // one click takes 10 diamonds (50 → 40).
            CNBGunCarriage.Instance.Show(false);
            CNBGunCarriage.Instance.Show(false);
            game.Until(() => GameObject.Find("DiamondBtn") != null, 5);
            game.Seconds(0.5f);
            game.Click("DiamondBtn");
            Assert.Equal(40, CNBDataMananger.Instance.Diamond);
        }
    }

    [Fact]
    public void ReplayingALowerLevelUnlocksNothingTheForcedMultipleRoundsUpAndTheRateUsBonusIsPaidOnceOnReturn()
    {
        using (GameRun game = new GameRun())
        {
            // Level 3 is saved, so winning Level1 is a replay: the saved level and the vitality
            // stay as they were.
            BelmeRixData.Instance.GameLevel = 3;
            StartLevel(game, "Level1");
            Controller.AddCoin(100);
            // force_show_reward_multiple makes the result use x3. The finally block sets it back
            // to 0 even if Win fails, so later tests get the default.
            GiftConfigCache.Instance.RemoteConfig.misc_config.force_show_reward_multiple = 3;
            try
            {
                Win(game);
            }
            finally
            {
                GiftConfigCache.Instance.RemoteConfig.misc_config.force_show_reward_multiple = 0;
            }
            Assert.Equal(3, BelmeRixData.Instance.GameLevel);
            Assert.Equal(97, CNBDataMananger.Instance.Vitality);
            // The base reward shows 67 for the 100 coins added, and 67 × 3 = 201 is the multiplied
            // amount.
            Assert.Equal("67", GameObject.Find("BaseCoins").GetComponent<Text>().text);
            Assert.Equal("x3", GameObject.Find("Multiple").GetComponent<Text>().text);
            Assert.Equal("201", GameObject.Find("MultipleCoins").GetComponent<Text>().text);

            Assert.Equal("100", GameObject.Find("RateUsReward").GetComponent<Text>().text);
            // Leaving the app and coming back before rating pays nothing, so coins stay at 200.
            EngineHost.Pause();
            EngineHost.Resume();
            game.Seconds(2.5f);
            Assert.Equal(200, CNBDataMananger.Instance.Coin);
            // RateBtn opens the store page and disables itself. The two returns after it add 100
            // in all (300), so the bonus is paid once.
            game.Click("RateBtn");
            Assert.Contains("market://details?id=" + Application.identifier, Application.OpenedUrls);
            Assert.False(Interactable("RateBtn"));
            Assert.Equal(200, CNBDataMananger.Instance.Coin);
            for (int i = 0; i < 2; i++)
            {
                EngineHost.Pause();
                EngineHost.Resume();
                game.Seconds(2.5f);
            }
            Assert.Equal(300, CNBDataMananger.Instance.Coin);
            // The dismissed popup lets the taps through to COLLECT and PLAY.
            ToBottomButtons(game);
            game.Click("PlayBtn");
            game.Until(() => Controller.CurGameStatus == BelmeRixStatus.Gaming, 5);
        }
    }
}
