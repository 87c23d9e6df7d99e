/*
 * Drives the game through play scenarios and checks what the screen and the game data show
 * afterwards. Each test opens a GameRun and reaches a level through the home screen and the map
 * (OpenMap, then StartLevel). From there it either spawns bricks, coins, tools or a boss from the
 * pools under the game's launchers, or hands control to PlayToVictory. PlayToVictory polls the
 * controller's state and calls Steer on each poll while a round is running. Steer keeps its chosen
 * spot in the static target field between calls, so a later call can favour the spot it picked
 * before.
 */
using System.Collections.Generic;
using BelmeRix;
using CNBData;
using CNBRoot;
using CNBView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Boost = CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType;

public class PlayTests
{
    private static BelmeRixController Controller
    {
        get { return BelmeRixController.Instance; }
    }

    /// <summary>
    /// Goes from the home screen to the level map, then waits one second so the map is open before
    /// any level button is clicked.
    /// </summary>
    private static void OpenMap(GameRun game)
    {
        game.Home();
        game.Click("MapBtn");
        game.Seconds(1f);
    }

    /// <summary>
    /// Opens the map, clicks the named level button and waits up to ten seconds for the controller
    /// to report Gaming, so callers start with a running round.
    /// </summary>
    private static void StartLevel(GameRun game, string level = "Level1")
    {
        OpenMap(game);
        game.Click(level);
        game.Until(() => Controller.CurGameStatus == BelmeRixStatus.Gaming, 10);
    }

    /// <summary>A brick put where the game puts its bricks, standing still unless given a speed.</summary>
    private static CNBPlaneBrick Brick(float x, float y, float number, int splitCount, Vector2 speed, string prefab = null)
    {
        // Takes a plane brick from the pool: the given prefab, or the plain plane brick when none
        // is given. It is parented to the brick launcher without keeping its world position, so x
        // and y end up local to the launcher's transform.
        GameObject brick = TrashMan.spawn(prefab ?? BelmeRixViewConst.PlaneBrick, new Vector2(x, y));
        brick.transform.SetParent(CNBBrickLauncher.Instance.transform, false);
        CNBPlaneBrick planeBrick = brick.GetComponent<CNBPlaneBrick>();
        // Every brick is a square of size 175. number is its starting count and splitCount is how
        // many times it may split; the split test below relies on this, where 3 with one split
        // leaves two bricks with no splits left.
        planeBrick.Launch(new CNBBrickBase.CNBBrickBaseInfo { BrickType = CNBBrickBase.CNBBrickType.Square, InitialNumber = number, SplitCount = splitCount, BrickSizeNum = 175 }, speed, true);
        return planeBrick;
    }

    /// <summary>
    /// Reads the text of a UI Text found by path. A missing object or component throws, which fails
    /// the test.
    /// </summary>
    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Spot Steer last chose, in the same local coordinates as the plane. It is kept across calls
    /// and, as a static Vector3, starts at zero.
    /// </summary>
    private static Vector3 target;

    /// <summary>
    /// A player's finger: the plane goes to the spot near it that no brick comes close to within
    /// half a second, nor on the way there, preferring one under a brick and low on the screen.
    /// </summary>
    private static void Steer()
    {
        // last holds the previous target so that spot can earn a small bonus below, which breaks
        // ties between spots of equal score in favour of staying put.
        Vector3 plane = CNBGunCarriage.Instance.transform.localPosition, last = target;
        List<Vector3[]> bricks = new List<Vector3[]>();
        foreach (GameObject brick in CNBBrickLauncher.Instance.GetAllBrick())
        {
            // reach is how far the brick's active circle colliders stick out from its centre: the
            // largest of each child's distance from the centre times 100, plus that collider's
            // radius.
            float reach = 0;
            foreach (CircleCollider2D c in brick.GetComponentsInChildren<CircleCollider2D>(false))
            {
                reach = Mathf.Max(reach, Vector3.Distance(c.transform.position, brick.transform.position) * 100 + c.radius);
            }
            // Per brick: [0] is its local position and [1] its velocity times 100. [2].x is reach
            // plus a 70 margin, and [2].y is the radius of the brick's own circle collider, used
            // for the wall bounce and the under-the-brick bonus.
            bricks.Add(new[] { brick.transform.localPosition, (Vector3)(brick.GetComponent<Rigidbody2D>().velocity * 100), new Vector3(reach + 70, brick.GetComponent<CircleCollider2D>().radius) });
        }
        float best = float.MinValue;
        // Candidate spots form a grid of 5 rows (y = -880, -770, -660, -550, -440) by 33 columns
        // (x = -480 to 480 in steps of 30).
        for (float y = -880; y <= -440; y += 110)
        {
            for (float x = -480; x <= 480; x += 30)
            {
                Vector3 spot = new Vector3(x, y);
                // Base score: lower rows lose less, so y = -440 costs 440 × 0.3 = 132 and y = -880
                // costs nothing. Each unit of distance from the plane costs 0.1, and the previous
                // target gets +40.
                float score = -(y + 880) * 0.3f - Vector3.Distance(spot, plane) * 0.1f + (spot.Equals(last) ? 40 : 0);
                // gap starts capped at 300 so a spot in an open field still scores. pull starts at
                // 300 only when there are bricks, and it is lowered to 0.3 × the x distance to the
                // nearest one.
                float gap = 300, pull = bricks.Count == 0 ? 0 : 300;
                foreach (Vector3[] b in bricks)
                {
                    // First check: the brick's position 0.05 s ahead, measured against the closest
                    // point of the straight path from the plane to the spot. t is the projection
                    // onto that path clamped to [0, 1]. The squared length has a floor of 1, so a
                    // spot at the plane gives t = 0 instead of dividing by zero.
                    Vector3 p = b[0] + b[1] * 0.05f, v = b[1], way = spot - plane;
                    float t = Mathf.Clamp01(((p.x - plane.x) * way.x + (p.y - plane.y) * way.y) / Mathf.Max(way.x * way.x + way.y * way.y, 1));
                    gap = Mathf.Min(gap, Vector3.Distance(plane + way * t, p) - b[2].x);
                    p = b[0];
                    // Second check: the brick is stepped 16 times by 1/30 s (about half a second)
                    // from where it is now. At each step its distance to the spot, less its reach,
                    // can lower gap.
                    for (int step = 0; step < 16; step++, p += v * (1f / 30))
                    {
                        gap = Mathf.Min(gap, Vector3.Distance(p, spot) - b[2].x);
                        // Mirrors the x velocity once the brick is past 540 minus its radius on
                        // either side and still moving outward, so the prediction turns back at
                        // the sides.
                        v.x = Mathf.Abs(p.x) > 540 - b[2].y && p.x * v.x > 0 ? -v.x : v.x;
                    }
                    // Adds 250 for each brick that is more than 100 above this row and below 1000,
                    // and whose x lies within 0.8 of its radius of this column. That x is shifted
                    // by its x velocity times the height difference divided by 6000.
                    score += b[0].y > y + 100 && b[0].y < 1000 && Mathf.Abs(b[0].x + b[1].x * (b[0].y - y) / 6000 - x) < b[2].y * 0.8f ? 250 : 0;
                    pull = Mathf.Min(pull, Mathf.Abs(b[0].x - x) * 0.3f);
                }
                // Away from bricks, and towards the nearest one when none is above.
                score += gap * 0.5f - pull;
                // A spot is taken only if it is within 400 of the plane and stays at least 30
                // clear of every brick. If no spot qualifies, target keeps its old value and the
                // plane is dragged there again.
                if (Vector3.Distance(spot, plane) <= 400 && gap >= 30 && score > best)
                {
                    best = score;
                    target = spot;
                }
            }
        }
        // target is measured from a centred origin; adding (540, 960) turns it into the
        // coordinates Drag takes, so (0, -880) becomes (540, 80).
        EngineHost.Drag(target.x + 540, target.y + 960);
    }

    /// <summary>
    /// Plays as a player until the round is won: steers, takes a brick that got through back by the
    /// video (once a round) and plays a lost round again.
    /// </summary>
    private static void PlayToVictory(GameRun game, float seconds, System.Action eachFrame)
    {
        // A single touch comes first, before any drag from Steer; the loop then acts on whichever
        // state the controller reports.
        EngineHost.Touch(540, 200);
        // The lambda runs on each poll of game.Until. It stops once the round reaches UpGrade, the
        // state a won level moves to, or when the seconds run out.
        game.Until(() =>
        {
            switch (Controller.CurGameStatus)
            {
                case BelmeRixStatus.Gaming:
                    Steer();
                    break;
                // Wait is the continue offer shown after a brick gets through; the video button
                // revives the round.
                case BelmeRixStatus.Wait:
                    EngineHost.Click("VideoBtn");
                    break;
                case BelmeRixStatus.GameOver:
                    // On GameOver, PlayBtn starts again if it is shown. Otherwise NormalBtn is
                    // clicked, which, as ResultTests shows, brings up PlayBtn after a wait.
                    if (!EngineHost.Click("PlayBtn"))
                    {
                        EngineHost.Click("NormalBtn");
                    }
                    break;
            }
            // eachFrame runs after the state handling, so a test can force something, such as
            // invincibility, or read the screen on every poll.
            eachFrame?.Invoke();
            return Controller.CurGameStatus == BelmeRixStatus.UpGrade;
        }, seconds);
    }

    [Fact]
    public void APlayerWhoDodgesAndAimsBreaksEveryBrickOfLevelOneAndWinsIt()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            // Starting Level1 leaves 97 vitality, and after 0.1 s the plane's model must be in
            // place.
            Assert.Equal(97, CNBDataMananger.Instance.Vitality);
            game.Seconds(0.1f);
            Assert.NotNull(GameObject.Find("CNBGunCarriage/CNBGunCarriageModel218(Clone)"));
            PlayToVictory(game, 300, null);
            // The shown score, with its thousands commas removed, must match the controller's, and
            // the progress bar must be full before the result view opens and the saved level
            // becomes 2.
            Assert.Equal(((int)Controller.CurScore).ToString(), Text("CNBScoreView/Score").Replace(",", ""));
            Assert.Equal(1f, GameObject.Find("CNBScoreView/Process/Fill").GetComponent<Image>().fillAmount);
            game.Until(() => GameObject.Find("CNBLevelUpResultView") != null, 6);
            Assert.Equal(2, BelmeRixData.Instance.GameLevel);
        }
    }

    [Fact]
    public void ABossLevelEndsInVictoryWhenItsBossIsBroken()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            // The saved level and nine fire-power upgrades are set from home, then Restart reloads
            // the game with them before Level5 is opened.
            BelmeRixData.Instance.GameLevel = 5;
            for (int i = 0; i < 9; i++)
            {
                BelmeRixData.Instance.UpgradeFunction(CNBUpgradeManager.GameUpgradeType.fire_power);
            }
            game.Restart();
            StartLevel(game, "Level5");
            // Starts at 2, a fill an Image never shows, so if the boss bar is never found the
            // check below reads 200 and fails.
            float bossHP = 2f;
            PlayToVictory(game, 600, () =>
            {
                // A player who is not hit by the bricks (taken back by the video if one gets through).
                if (Controller.CurGameStatus == BelmeRixStatus.Gaming)
                {
                    CNBGunCarriage.Instance.ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
                }
                GameObject hp = GameObject.Find("CNBBossHPView/HPBar/HP");
                // Keeps the last fill seen while the bar exists; once the bar is gone, that last
                // value stays.
                bossHP = hp != null ? hp.GetComponent<Image>().fillAmount : bossHP;
            });
            // It dies below a number of 1, so the bar shows 0 %.
            Assert.Equal(0, Mathf.RoundToInt(bossHP * 100));
            // As soon as the round reaches UpGrade, the tip must read VICTORY; the result view
            // then follows and the saved level becomes 6.
            Assert.Equal("VICTORY", Text("BelmeRixTipView/Tip"));
            game.Until(() => GameObject.Find("CNBLevelUpResultView") != null, 6);
            Assert.Equal(6, BelmeRixData.Instance.GameLevel);
        }
    }

    [Fact]
    public void ASavedLevelAboveTenStartsTheGameAndPlaysFromTheMapWhichGoesToThirty()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            // Level 11 is saved before Restart, so the game starts from it. The map must then
            // reach Level30, which sits in the fourth map item.
            BelmeRixData.Instance.GameLevel = 11;
            game.Restart();
            OpenMap(game);
            Assert.NotNull(GameObject.Find("PNBMapItem4/Level30"));
            game.Click("Level11");
            game.Until(() => Controller.CurGameStatus == BelmeRixStatus.Gaming, 10);
            Assert.Equal(11, Controller.CurrentGameLevel);
        }
    }

    [Fact]
    public void TheMapOpensAtTheLastLevelOfALoopScrolledNoLowerThanAtTheLevelBefore()
    {
        using (GameRun game = new GameRun())
        {
            // Screen y of Level30 with level 29 saved (index 0) and with level 30 saved (index 1).
            // Each value is read after a Restart, so the map opens fresh both times.
            float[] level30Height = new float[2];
            for (int level = 29; level <= 30; level++)
            {
                BelmeRixData.Instance.GameLevel = level;
                game.Restart();
                OpenMap(game);
                level30Height[level - 29] = Camera.main.WorldToScreenPoint(GameObject.Find("PNBMapItem4/Level30").transform.position).y;
            }
            // Screen y grows upwards, so with level 30 saved, Level30 must sit no higher on screen
            // than it did with level 29 saved.
            Assert.True(level30Height[1] <= level30Height[0], "level 30 lies at " + level30Height[1] + ", above " + level30Height[0]);
        }
    }

    [Fact]
    public void BulletsLowerABricksNumberUntilItSplitsAndABrokenSmallBrickCountsAndDropsCoins()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            // A number-1 brick with no splits at the launcher's origin must break within a second
            // of fire. It counts as one small brick, so progress becomes 1 / MaxSmallBrickCount.
            CNBPlaneBrick small = Brick(0, 0, 1, 0, Vector2.zero);
            game.Until(() => !small.gameObject.activeSelf, 1);
            Assert.True(Controller.CurScore > 0);
            Assert.Equal(1f / CNBBrickLauncher.Instance.MaxSmallBrickCount, Controller.CurUpGradeProcess);
            // Coins from it are paid within a second, and the coin label shows the plain number.
            game.Seconds(1f);
            Assert.True(Controller.CurCoin > 0);
            Assert.Equal(Controller.CurCoin.ToString(), Text("CNBScoreView/Coin/Num"));

            // A number-3 brick with one split: a hit lowers its shown number to 2. When it breaks
            // it leaves two bricks below y 500 with no splits left, while progress stays at one
            // small brick.
            CNBPlaneBrick big = Brick(0, 0, 3, 1, Vector2.zero);
            game.Until(() => big._curNumber < 3, 1);
            Assert.Equal("2", big.transform.Find("Number").GetComponent<Text>().text);
            game.Until(() => !big.gameObject.activeSelf, 1);
            Assert.Equal(2, CNBBrickLauncher.Instance.GetAllBrick().FindAll(b => b.transform.localPosition.y < 500 && b.GetComponent<CNBPlaneBrick>().LeftSplitCount == 0).Count);
            Assert.Equal(1f / CNBBrickLauncher.Instance.MaxSmallBrickCount, Controller.CurUpGradeProcess);
        }
    }

    [Fact]
    public void ACoinTouchingThePlaneAtOnceIsPaidOnce()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            int coins = Controller.CurCoin;
            // As the launcher drops it, but right on the plane.
            GameObject coin = TrashMan.spawn(BelmeRixViewConst.CoinCollection, Vector2.zero);
            coin.transform.SetParent(BelmeRixCoinCollectionLauncher.Instance.transform, false);
            // Moved onto the plane's world position after parenting, so it overlaps the plane from
            // its first frame.
            coin.transform.position = CNBGunCarriage.Instance.transform.position;
            coin.GetComponent<BelmeRixCoinCollection>().Launch(BelmeRixCoinCollectionLauncher.DropType.Coin, 1000, 0);
            game.Seconds(1f);
            Assert.False(coin.activeSelf);
            // At least the 1000 the coin carries and under 2000, so it was paid once, not twice.
            Assert.InRange(Controller.CurCoin - coins, 1000, 1999);
        }
    }

    [Fact]
    public void ASatellitePieceShowsItsNumberOnEverySatelliteAndPooledPiecesUsedAgainTurnOnce()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            // No brick ends the round, which would stop the time.
            game.Seconds(0.1f);
            CNBGunCarriage.Instance.ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
            // A satellite brick with number 50 and one split: the main label must read 150, and
            // the second satellite's label 50.
            CNBPlaneBrick piece = Brick(-400, 600, 50, 1, Vector2.zero, "CNBPlaneSateliteBallBrick");
            Assert.Equal("150", piece.transform.Find("Number").GetComponent<Text>().text);
            Assert.Equal("50", piece.transform.Find("SubBrick/Satelite2/Num").GetComponent<Text>().text);
            // Despawning and spawning again must hand back the same pooled component, launched
            // anew.
            TrashMan.despawn(piece.gameObject);
            Assert.Same(piece, Brick(-400, 600, 50, 1, Vector2.zero, "CNBPlaneSateliteBallBrick"));
            // Each turn running on the ring is one tween of its transform.
            Assert.Equal(1, DG.Tweening.DOTween.Kill(piece.transform.Find("SubBrick")));

            // A tool falling past the bottom, away from the plane, goes back to the pool.
            BelmeRixTool tool = null;
            for (int use = 0; use < 2; use++)
            {
                // Both uses spawn from the pool; on the second pass the check confirms that the
                // same object comes back.
                GameObject spawned = TrashMan.spawn(BelmeRixViewConst.GameTool, new Vector2(-400, -800));
                Assert.True(tool == null || tool.gameObject == spawned);
                spawned.transform.SetParent(BelmeRixToolsLauncher.Instance.transform, false);
                tool = spawned.GetComponent<BelmeRixTool>();
                // Launched as a shield tool at (-400, -800); each use waits up to two seconds for
                // it to turn inactive.
                tool.Launch(CNBSpinDataManager.SpinContentType.sheild, 0, false, 0);
                game.Until(() => !spawned.activeSelf, 2);
            }
            // After two launches, Kill must find one tween on the tool's outside transform, so
            // reuse does not stack tweens.
            Assert.Equal(1, DG.Tweening.DOTween.Kill(tool.outside.transform));
        }
    }

    [Fact]
    public void ABrickLeavingAtTheBottomComesBackFromTheTopAndOneReachingThePlaneEndsTheRoundAndHidesThePauseButton()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            // A brick moving down from (400, -800) must come back above y 900, still moving down.
            // Meanwhile the pause widget stays at x 0.
            CNBPlaneBrick brick = Brick(400, -800, 1000, 0, new Vector2(0, -10));
            game.Until(() => brick.transform.localPosition.y > 900, 2);
            Assert.True(brick._rb.velocity.y < 0);
            Assert.Equal(0f, GameObject.Find("PauseWidget").transform.localPosition.x);

            // A brick moving down from (0, -300) reaches the plane: time stops (timeScale 0) and
            // the plane's first child gets the invincible layer.
            Brick(0, -300, 1000, 0, new Vector2(0, -10));
            game.Until(() => Time.timeScale == 0f, 2);
            Assert.Equal(BelmeRixController.CNBGunCarriageInvincibleLayer, CNBGunCarriage.Instance.transform.GetChild(0).gameObject.layer);
            // After 2.5 s the continue offer is up in Wait. The pause widget sits at x 200, and a
            // click on PauseBg must fail.
            game.Seconds(2.5f);
            Assert.Equal(BelmeRixStatus.Wait, Controller.CurGameStatus);
            Assert.NotNull(GameObject.Find("CNBContinueView"));
            Assert.Equal(200f, GameObject.Find("PauseWidget").transform.localPosition.x);
            Assert.False(EngineHost.Click("PauseBg"));
            // Taking the video revives the round and brings the widget back to x 0, after which
            // PauseBg pauses into Wait again.
            game.Click("VideoBtn");
            game.Seconds(1f);
            Assert.Equal(0f, GameObject.Find("PauseWidget").transform.localPosition.x);
            game.Click("PauseBg");
            Assert.Equal(BelmeRixStatus.Wait, Controller.CurGameStatus);
        }
    }

    [Fact]
    public void ABoostCaughtInARoundShowsInTheBarAsARingThatFallsWhilePlayingAndStopsInThePause()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            // As a fire tool caught by the plane: six seconds of double fire speed.
            CNBTimeLimitAdditionFunctionManager.Instance.AddAdditionFunctionTime(Boost.FireSpeed, 0.1f, true);
            // The boost shows a status widget with the fire icon in the screen dump, and FireSpeed
            // must be the only active boost.
            game.Seconds(0.1f);
            Assert.Contains("CNBStatusPlaneWidget(Clone) <cnb_gametool_icon_fire>", game.Screen());
            Assert.Equal(new[] { Boost.FireSpeed }, BelmeRixData.Instance.doubleFunctionTypeList);
            Image ring = GameObject.Find("CNBStatusPlaneWidget(Clone)/Time").GetComponent<Image>();
            // About 2.1 s in, the ring must be between 0.5 and 0.8 full, and the screen dump
            // prints its fill as a whole percent.
            game.Seconds(2f);
            Assert.InRange(ring.fillAmount, 0.5f, 0.8f);
            Assert.Contains("Time <cnb_gametool_time " + Mathf.RoundToInt(ring.fillAmount * 100) + "%>", game.Screen());

            // While paused, the ring keeps its fill across 2 s. After ResumeBtn the widget must go
            // within 8 s and the boost list must empty.
            game.Click("PauseBg");
            game.Seconds(0.5f);
            float fill = ring.fillAmount;
            game.Seconds(2f);
            Assert.Equal(fill, ring.fillAmount);
            game.Click("ResumeBtn");
            game.Until(() => GameObject.Find("CNBStatusPlaneWidget(Clone)") == null, 8);
            Assert.Empty(BelmeRixData.Instance.doubleFunctionTypeList);
        }
    }

    [Fact]
    public void ABossStaysOnTheScreenWhileItFiresAndItsShotsAreRemovedAtTheBorders()
    {
        using (GameRun game = new GameRun())
        {
            StartLevel(game);
            // The plane is made invincible so that neither the boss nor its shots can end the
            // round during the watch.
            CNBGunCarriage.Instance.ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
            // As the plane mode brings it in.
            GameObject boss = TrashMan.spawn("CNBPlaneBoss001", new Vector2(0, 1260));
            boss.transform.SetParent(CNBBrickLauncher.Instance.transform, false);
            // Launched as a Diamond boss with number 100000 and a dynamic body at (1, 1). Every
            // half second for 15 s, its local y must stay between 0 and 700.
            boss.GetComponent<CNBPlaneBoss>().Launch(new CNBBrickBase.CNBBrickBaseInfo { BrickType = CNBBrickBase.CNBBrickType.Diamond, InitialNumber = 100000, PlaneBrickTypeType = CNBBrickBase.CNBPlaneBrickType.Boss }, Vector2.one, true, RigidbodyType2D.Dynamic);
            for (int i = 0; i < 30; i++)
            {
                game.Seconds(0.5f);
                Assert.InRange(boss.transform.localPosition.y, 0f, 700f);
            }
            // After the boss is despawned, 4 s pass before the check. Any kinematic brick left
            // must then be within |x| < 600 and |y| < 1300.
            TrashMan.despawn(boss);
            game.Seconds(4f);
            // Its shots are the kinematic bricks; the level's own bricks come on as it goes.
            Assert.True(CNBBrickLauncher.Instance.GetAllBrick().TrueForAll(b => b.GetComponent<Rigidbody2D>().bodyType != RigidbodyType2D.Kinematic
                || Mathf.Abs(b.transform.localPosition.x) < 600 && Mathf.Abs(b.transform.localPosition.y) < 1300));
        }
    }

    [Fact]
    public void WithoutEnoughVitalityALevelOpensTheEnergyStoreInstead()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            // With vitality set to 2, clicking Level1 must bring up the energy store, drawn with
            // its own sorting, and leave the controller Idle. Closing the store returns to the
            // map.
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
