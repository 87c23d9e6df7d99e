using BelmeRix;
using CNBData;
using CNBRoot;
using CNBView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    private static BelmeRixController Controller
    {
        get { return BelmeRixController.Instance; }
    }

    private static void StartLevel(GameRun game)
    {
        game.Home();
        game.Click("MapBtn");
        game.Seconds(1f);
        game.Click("Level1");
        game.Until(() => Controller.CurGameStatus == BelmeRixStatus.Gaming, 10);
    }

    /// <summary>A brick put where the game puts its bricks, standing still unless given a speed.</summary>
    private static CNBPlaneBrick Brick(float x, float y, float number, int splitCount, Vector2 speed)
    {
        GameObject brick = TrashMan.spawn(BelmeRixViewConst.PlaneBrick, new Vector2(x, y));
        brick.transform.SetParent(CNBBrickLauncher.Instance.transform, false);
        CNBPlaneBrick planeBrick = brick.GetComponent<CNBPlaneBrick>();
        planeBrick.Launch(new CNBBrickBase.CNBBrickBaseInfo { BrickType = CNBBrickBase.CNBBrickType.Square, InitialNumber = number, SplitCount = splitCount, BrickSizeNum = 175 }, speed, true);
        return planeBrick;
    }

    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void APlayerFlyingUnderTheBricksScoresUntilTheRoundEndsByItself()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            Assert.Equal(97, CNBDataMananger.Instance.Vitality);
            game.Seconds(0.1f);
            Assert.NotNull(GameObject.Find("CNBGunCarriage/CNBGunCarriageModel218(Clone)"));
            EngineHost.Touch(540, 200);
            game.Until(() =>
            {
                float lowest = float.MaxValue;
                foreach (GameObject brick in CNBBrickLauncher.Instance.GetAllBrick())
                {
                    Vector3 p = brick.transform.localPosition;
                    if (p.y > -400 && p.y < lowest)
                    {
                        lowest = p.y;
                        EngineHost.Drag(540 + p.x, 200);
                    }
                }
                return Controller.CurGameStatus != BelmeRixStatus.Gaming;
            }, 300);
            Assert.True(Controller.CurScore > 0);
            Assert.Equal(((int)Controller.CurScore).ToString(), Text("CNBScoreView/Score").Replace(",", ""));
            game.Seconds(3f);
            Assert.True(GameObject.Find("CNBContinueView") != null || GameObject.Find("CNBLevelUpResultView") != null);
        }
    }

    [Fact]
    public void BulletsLowerABricksNumberUntilItSplitsAndABrokenSmallBrickCountsAndDropsCoins()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            CNBPlaneBrick small = Brick(0, 0, 1, 0, Vector2.zero);
            game.Until(() => !small.gameObject.activeSelf, 1);
            Assert.True(Controller.CurScore > 0);
            Assert.Equal(1f / CNBBrickLauncher.Instance.MaxSmallBrickCount, Controller.CurUpGradeProcess);
            game.Seconds(1f);
            Assert.True(Controller.CurCoin > 0);
            Assert.Equal(Controller.CurCoin.ToString(), Text("CNBScoreView/Coin/Num"));

            CNBPlaneBrick big = Brick(0, 0, 3, 1, Vector2.zero);
            game.Until(() => big._curNumber < 3, 1);
            Assert.Equal("2", big.transform.Find("Number").GetComponent<Text>().text);
            game.Until(() => !big.gameObject.activeSelf, 1);
            Assert.Equal(2, CNBBrickLauncher.Instance.GetAllBrick().FindAll(b => b.transform.localPosition.y < 500 && b.GetComponent<CNBPlaneBrick>().LeftSplitCount == 0).Count);
            Assert.Equal(1f / CNBBrickLauncher.Instance.MaxSmallBrickCount, Controller.CurUpGradeProcess);
        }
    }

    [Fact]
    public void ABrickLeavingAtTheBottomComesBackFromTheTopAndOneReachingThePlaneEndsTheRound()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            CNBPlaneBrick brick = Brick(400, -800, 1000, 0, new Vector2(0, -10));
            game.Until(() => brick.transform.localPosition.y > 900, 2);
            Assert.True(brick._rb.velocity.y < 0);

            Brick(0, -300, 1000, 0, new Vector2(0, -10));
            game.Until(() => Time.timeScale == 0f, 2);
            Assert.Equal(BelmeRixController.CNBGunCarriageInvincibleLayer, CNBGunCarriage.Instance.transform.GetChild(0).gameObject.layer);
            game.Seconds(2f);
            Assert.Equal(BelmeRixStatus.Wait, Controller.CurGameStatus);
            Assert.NotNull(GameObject.Find("CNBContinueView"));
        }
    }

    [Fact]
    public void FullProgressShowsVictoryThenTheLevelUpView()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            Controller.ChangeUpGradeProcess(CNBBrickLauncher.Instance.MaxSmallBrickCount);
            game.Seconds(0.1f);
            Assert.Equal("VICTORY", Text("BelmeRixTipView/Tip"));
            Assert.Equal(BelmeRixStatus.UpGrade, Controller.CurGameStatus);
            Assert.Equal(1f, GameObject.Find("CNBScoreView/Process/Fill").GetComponent<Image>().fillAmount);
            game.Until(() => GameObject.Find("CNBLevelUpResultView") != null, 5);
            Assert.Null(GameObject.Find("CNBScoreView"));
        }
    }

    [Fact]
    public void WithoutEnoughVitalityALevelOpensTheEnergyStoreInstead()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            CNBDataMananger.Instance.Vitality = 2;
            game.Click("MapBtn");
            game.Seconds(1f);
            game.Click("Level1");
            Assert.True(GameObject.Find("PNBEnergyStoreView").GetComponent<Canvas>().overrideSorting);
            Assert.Equal(BelmeRixStatus.Idle, Controller.CurGameStatus);
            game.Click("PNBEnergyStoreView/Container/CloseBtn");
            game.Seconds(0.5f);
            Assert.Null(GameObject.Find("PNBEnergyStoreView"));
            Assert.NotNull(GameObject.Find("PNBMapView"));
        }
    }
}
