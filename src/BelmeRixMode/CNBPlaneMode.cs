/*
 * Runs the brick spawning for the plane mode of the game. Init reads the current level's settings
 * to fill a pool of brick sizes and split it into three waves, sets the spawn intervals and picks
 * when a golden or special brick appears. StartLaunch then starts a coroutine that keeps dropping
 * single bricks from the top and another that releases the first wave. AfterBigBricksCrash handles
 * each destroyed brick: it splits normal bricks, counts the fully broken ones and calls
 * AfterSmallBricksCrash, which advances the waves and finally arms the boss that Update and
 * ShowBoss bring in. Fields such as _curBrickCount, hasSnow, currentWave and bossHasShow are
 * shared by all of these paths, and Init must run before StartLaunch because StartLaunch reads the
 * wave tables Init builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeRix;
using CNBRoot;
using UnityEngine;
using Random = System.Random;
using Com.LuisPedroFonseca.ProCamera2D;
using CNBData;
using BelmeRixModel;
using CNBUtil;
using CNBView;

namespace BelmeRixMode
{
    /// <summary>
    /// Spawned bricks are parented to CNBBrickLauncher.Instance's transform, while the boss goes
    /// under this object's own transform; SlowAllBricks, ClearScene and the two distance helpers
    /// walk this object's children.
    /// </summary>
    public class CNBPlaneMode : BelmeRixModeBase
    {
        /// <summary>
        /// Millisecond UTC timestamps, set together whenever launching starts or restarts.
        /// </summary>
        private long _lastLaunchTime = 0;
        private long _lastBrickCrashTime = 0;
        /// <summary>
        /// Pool of size indices 0 to 3, with one entry per brick to launch. MakeRandomGrab fills
        /// it, InitWaveData and RandomBrick drain it into the wave lists, and it is empty again by
        /// the end of Init.
        /// </summary>
        private List<int> _levelBricksList;
        /// <summary>
        /// Pass from the level model, plus one on boss levels. It is the denominator for the 80%
        /// stop in LaunchFromTop and for the progress part, and it bounds the golden and special
        /// index ranges.
        /// </summary>
        private int _maxBrickCount = 0;
        /// <summary>
        /// Pass from the level model. It sets the wave budgets in InitWaveData and is the final
        /// wave-3 threshold at which the boss is armed.
        /// </summary>
        private int _normalBrickCount = 0;
        /// <summary>
        /// Number of size-0 normal bricks broken this level. Only the Normal branch of
        /// AfterBigBricksCrash increments it, so Tool, Golden and other special breaks do not
        /// count.
        /// </summary>
        private int _curBrickCount = 0;
        private bool _canLaunchBrick = false;

        /// <summary>
        /// Handle to the LaunchFromTop loop, kept so that every start, restart or stop first ends
        /// the previous loop and two loops never run at once.
        /// </summary>
        private Coroutine topCoroutine = null;
        private Coroutine lrCoroutine = null;
        /// <summary>
        /// Created anew in every Init; every random draw in this class goes through it, so no
        /// launch method may run before Init.
        /// </summary>
        private Random rand;


        /// <summary>
        /// Speed given to bricks launched by Launch; the angled case splits the same magnitude into
        /// x and y with sin and cos.
        /// </summary>
        private float speedTopY = 15f;
        private Vector2 speedXY = new Vector2(7f, 7f);


        /// <summary>
        /// Prefab name of this level's special brick, or null when the level has none;
        /// AfterSmallBricksCrash checks it before using specialBrickIndex.
        /// </summary>
        private string specialBrickName = null;
        /// <summary>
        /// True while a snow brick's effect lasts. OperateSpeed halves new velocities, and both
        /// coroutines use their longer waits while it is set.
        /// </summary>
        private bool hasSnow = false;
        /// <summary>
        /// Set when the boss sequence is armed and cleared when the boss is destroyed or the scene
        /// is cleared. While set, it blocks StartLaunch and ReStartLaunch and stops normal bricks
        /// from splitting or counting.
        /// </summary>
        private bool bossHasShow = false;

        /// <summary>
        /// Spawn intervals cached per level by Init; the snow variants are exactly twice the normal
        /// ones.
        /// </summary>
        private WaitForSeconds topCreateBallRate;
        private WaitForSeconds lrCreateBallRate;
        private WaitForSeconds topCreateBallRateWithSnow;
        private WaitForSeconds lrCreateBallRateWithSnow;

        /// <summary>
        /// Launch draws a size between row 0 and row 1 inclusive. Because both rows are equal,
        /// index 1 always gives 175 and index 3 always gives 350. LaunchNormalBrick reads row 0
        /// only.
        /// </summary>
        private readonly int[][] BrickSizeList = new[]
        {
            new[] {100, 175, 250, 350},
            new[] {100, 175, 250, 350}
        };

        /// <summary>
        /// Prefab names for the satellite branch of Launch, chosen uniformly with
        /// rand.Next(Length).
        /// </summary>
        private readonly string[] SateliteBrickList = new[]
        {
            "CNBPlaneKnifeBrick", "CNBPlaneNoMoveBrick", "CNBPlaneSateliteBallBrick", "CNBPlaneSateliteDiamondBrick",
            "CNBPlaneSateliteRoundBallBrick",
            "CNBPlaneSateliteTriangleBrick", "CNBPlaneSateliteTwoTriangleBrick", "CNBPlaneSateliteWindBrick",
            "CNBPlaneSelfRotateBrick", "CNBPlaneSatelite001Brick", "CNBPlaneSatelite006Brick", "CNBPlaneSatelite011Brick",
            "CNBPlaneSatelite014Brick", "CNBPlaneSatelite017Brick", "CNBPlaneSatelite018Brick", "CNBPlaneSatelite019Brick",
            "CNBPlaneSatelite020Brick", "CNBPlaneSatelite021Brick", "CNBPlaneSatelite022Brick", "CNBPlaneSatelite024Brick",
            "CNBPlaneSatelite025Brick", "CNBPlaneSatelite026Brick", "CNBPlaneSatelite027Brick", "CNBPlaneSatelite030Brick",
            "CNBPlaneSatelite031Brick", "CNBPlaneWingBrick"
        };

        /// <summary>
        /// True on levels divisible by 5; adds one to _maxBrickCount and lets wave 3 arm the boss.
        /// </summary>
        private bool hasBoss = false;
        /// <summary>
        /// Handoff flag: AfterSmallBricksCrash sets it, and Update consumes it once the plane is
        /// above all balls.
        /// </summary>
        private bool _readyToShowBoss = false;
        /// <summary>
        /// Screen size with the origin at the centre, so spawn points use half-widths and
        /// half-heights.
        /// </summary>
        private Vector2 screenSize;

        /// <summary>
        /// Launch's switch handles only Top. Left and Right leave the velocity at zero, and every
        /// typed branch also requires Top.
        /// </summary>
        private enum BrickPosition
        {
            Top,
            Left,
            Right
        }

        /// <summary>
        /// Value of _curBrickCount at which AfterSmallBricksCrash drops a golden brick; -1 means
        /// none this level.
        /// </summary>
        private int goldenBrickIndex = -1;
        /// <summary>
        /// Two trigger counts for the special brick. The &gt;0 checks skip the -1 and -2 markers,
        /// so each slot fires at most once.
        /// </summary>
        private int[] specialBrickIndex = new[] {-1, -2};

        /// <summary>
        /// Suffix 1 to 6 for the boss prefab name used in ShowBoss.
        /// </summary>
        private int bossIndex = 1;

        /// <summary>
        /// Wave number mapped to the cumulative count of broken small bricks that wave covers;
        /// AfterSmallBricksCrash compares _curBrickCount against it.
        /// </summary>
        private Dictionary<int, int> waveBrickNumData;
        /// <summary>
        /// Wave number mapped to the size indices LaunchOneWaveNormalFromTop spawns for that wave,
        /// in list order.
        /// </summary>
        private Dictionary<int, List<int>> waveBrickData;

        /// <summary>
        /// Runs from 1 to 3; InitWaveData resets it to 1 and AfterSmallBricksCrash advances it.
        /// </summary>
        private int currentWave = 1;

        // Use this for initialization
        void Start()
        {
            // Cached once here; every spawn position and the split-direction test read it.
            screenSize = BelmeRixDataSetting.ScreenBorderSize;
        }

        /// <summary>
        /// Rebuilds all per-level state. The order matters: the pool is filled, _normalBrickCount
        /// is set, and only then does InitWaveData consume both.
        /// </summary>
        public override void Init()
        {
            this.bossHasShow = false;
            CNBLevelBrickSizeControllModel levelModel =
                BelmeRixDataSetting.PlaneModeBrickSizeArrangeModelConfig[BelmeRixController.Instance.CurrentGameLevel];
            // The list is reused across levels, so leftovers from an earlier level are cleared
            // rather than added to.
            if (this._levelBricksList == null)
            {
                this._levelBricksList = new List<int>();
            }

            if (this._levelBricksList.Count > 0)
            {
                this._levelBricksList.Clear();
            }

            rand = new Random();
            // The interval factor is 1 - level/200, floored at 0.3. At level 40 it is 0.8, giving
            // top 1.2 s, top with snow 2.4 s, side 3.2 s and side with snow 6.4 s. From level 140
            // up it stays 0.3, so the top interval stays 0.45 s.
            this.topCreateBallRate =
                new WaitForSeconds(1.5f *
                                   Mathf.Max(1 - BelmeRixController.Instance.CurrentGameLevel / 200f, 0.3f));
            this.topCreateBallRateWithSnow =
                new WaitForSeconds(3f *
                                   Mathf.Max(1 - BelmeRixController.Instance.CurrentGameLevel / 200f, 0.3f));
            this.lrCreateBallRate =
                new WaitForSeconds(4f *
                                   Mathf.Max(1 - BelmeRixController.Instance.CurrentGameLevel / 200f, 0.3f));
            this.lrCreateBallRateWithSnow =
                new WaitForSeconds(8f *
                                   Mathf.Max(1 - BelmeRixController.Instance.CurrentGameLevel / 200f, 0.3f));
            //要生成的砖块的排序  这样可以控制砖块的比例
            CNBLevelBrickCountControllModel countModel =
                BelmeRixDataSetting.LevelBrickCountControllDic[BelmeRixController.Instance.CurrentGameLevel];
            // Per-size counts from the level's count model; together they decide how many bricks
            // of each size the three waves receive.
            int totalSmallBricksCount = countModel.SmallBricksCount;
            int totalMiddleBricksCount = countModel.MiddleBricksCount;
            int totalLargeBricksCount = countModel.LargeBricksCount;
            int totalVeryLargeBricksCount = countModel.VeryLargeBricksCount;
            // Appends the counts of each size index, so the pool is grouped, for example
            // [0,0,0,1,1,2]; the order does not matter because RandomBrick picks by value.
            MakeRandomGrab(totalSmallBricksCount, 0);
            MakeRandomGrab(totalMiddleBricksCount, 1);
            MakeRandomGrab(totalLargeBricksCount, 2);
            MakeRandomGrab(totalVeryLargeBricksCount, 3);
            // Boss levels are 5, 10, 15 and so on.
            hasBoss = BelmeRixController.Instance.CurrentGameLevel % 5 == 0;

            if (hasBoss)
            {
                // Cycles through the boss prefabs: level 5 gives 1, level 30 gives 6, and level 35
                // gives (7-1)%6+1 = 1 again.
                bossIndex = (BelmeRixController.Instance.CurrentGameLevel / 5 - 1) % 6 + 1;
            }

            _normalBrickCount = levelModel.Pass;
            // The launcher is given the same cap, including the boss's extra one.
            CNBBrickLauncher.Instance.MaxSmallBrickCount = levelModel.Pass + (hasBoss ? 1 : 0);
            this._maxBrickCount = CNBBrickLauncher.Instance.MaxSmallBrickCount;
            this._curBrickCount = 0;
            // Golden brick: only on levels 6, 9, 12 and so on, and then with a 1 in 5 chance. With
            // _maxBrickCount 40 it comes after the 20th to 29th small brick. An index left by an
            // earlier level is cleared first.
            goldenBrickIndex = -1;
            if ((BelmeRixController.Instance.CurrentGameLevel - 6) % 3 == 0 &&
                BelmeRixController.Instance.CurrentGameLevel >= 6 && rand.Next(0, 5) == 0)
            {
                goldenBrickIndex = rand.Next(_maxBrickCount / 2, _maxBrickCount * 3 / 4);
            }

            // The threshold array is allocated only once, with one slot per brick colour, and then
            // refilled in place on later levels.
            if (CNBBrickLauncher.Instance.BricksColorChangeLimit == null ||
                CNBBrickLauncher.Instance.BricksColorChangeLimit.Length <= 0)
            {
                CNBBrickLauncher.Instance.BricksColorChangeLimit =
                    new float[CNBBrickLauncher.Instance.BrickColorList.Count];
            }

            Vector2 minAndMax = BelmeRixDataSetting.GetMinAndMaxPlaneModeBrickScoreAtCurLevel();
            // Spreads colour thresholds evenly from this level's minimum to its maximum score.
            // With a minimum of 10, a maximum of 100 and 4 colours, the step is 30 and the limits
            // are 10, 40, 70 and 100.
            var settingValue = (minAndMax.y - minAndMax.x) / (CNBBrickLauncher.Instance.BrickColorList.Count - 1);
            for (int i = 0; i < CNBBrickLauncher.Instance.BricksColorChangeLimit.Length; i++)
            {
                CNBBrickLauncher.Instance.BricksColorChangeLimit[i] = minAndMax.x + settingValue * i;
            }

            BelmeRixToolsLauncher.Instance.InitRandomNum();

            // Picks the special brick. A config entry for this level wins. Otherwise virus applies
            // when ceil((GameLevel % 30)/5) is 4, that is when GameLevel % 30 is 16 to 20, and
            // bomb applies when it is 6, that is 26 to 29. The last two checks read
            // BelmeRixData.Instance.GameLevel, not the controller's CurrentGameLevel.
            if (BelmeRixDataSetting.PlaneBrickShowLevelConfigModel.ContainsKey(BelmeRixController.Instance.CurrentGameLevel))
            {
                specialBrickName =
                    BelmeRixDataSetting.PlaneBrickShowLevelConfigModel[BelmeRixController.Instance.CurrentGameLevel]
                        .PrefabName;
                // The first trigger falls in [1, max/2) and the second in [max/2, max-2). With
                // _maxBrickCount 40 the first comes after the 1st to 19th small brick and the
                // second after the 20th to 37th.
                specialBrickIndex[0] = rand.Next(1, _maxBrickCount / 2);
                specialBrickIndex[1] = rand.Next(_maxBrickCount / 2, _maxBrickCount - 2);
            }
            else if (Mathf.CeilToInt((BelmeRixData.Instance.GameLevel % 30) / 5f) == 4)
            {
                specialBrickName = BelmeRixViewConst.PlaneVirusBrick;
                specialBrickIndex[0] = rand.Next(1, _maxBrickCount / 2);
                specialBrickIndex[1] = rand.Next(_maxBrickCount / 2, _maxBrickCount - 2);
            }
            else if (Mathf.CeilToInt((BelmeRixData.Instance.GameLevel % 30) / 5f) == 6)
            {
                specialBrickName = BelmeRixViewConst.PlaneBombBreakBrick;
                specialBrickIndex[0] = rand.Next(1, _maxBrickCount / 2);
                specialBrickIndex[1] = rand.Next(_maxBrickCount / 2, _maxBrickCount - 2);
            }
            else
            {
                // The indices are left as they are; they are harmless because
                // AfterSmallBricksCrash tests the name before the indices.
                specialBrickName = null;
            }

            // Must come after the MakeRandomGrab calls, since it consumes the pool they filled and
            // resets currentWave to 1.
            this.InitWaveData();
        }

        /// <summary>
        /// Starts a level. It does nothing while the boss sequence is armed.
        /// </summary>
        public override void StartLaunch()
        {
            if (bossHasShow)
            {
                return;
            }

            this._canLaunchBrick = true;
            this._lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds();
            this._lastBrickCrashTime = TimeUtils.GetCurrentUTCMilliSeconds();
            if (topCoroutine != null)
            {
                StopCoroutine(topCoroutine);
                topCoroutine = null;
            }

            topCoroutine = StartCoroutine(LaunchFromTop());
            // The wave coroutine is not stored, so StopLaunch cannot stop it. It launches wave 1
            // here, and later waves are started from AfterSmallBricksCrash.
            StartCoroutine(LaunchOneWaveNormalFromTop(this.currentWave));
        }


        /// <summary>
        /// Resumes only the top loop and leaves the wave state and wave coroutines untouched,
        /// unlike StartLaunch.
        /// </summary>
        public override void ReStartLaunch()
        {
            if (bossHasShow)
            {
                return;
            }

            this._canLaunchBrick = true;
            this._lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds();
            this._lastBrickCrashTime = TimeUtils.GetCurrentUTCMilliSeconds();
            if (topCoroutine != null)
            {
                StopCoroutine(topCoroutine);
                topCoroutine = null;
            }

            topCoroutine = StartCoroutine(LaunchFromTop());
        }


        /// <summary>
        /// Stops only the top loop; any running wave coroutine finishes its list.
        /// </summary>
        public override void StopLaunch()
        {
            if (topCoroutine != null)
            {
                StopCoroutine(topCoroutine);
                topCoroutine = null;
            }
        }

        /// <summary>
        /// Runs after each counted small-brick break, and also after Tool and default-type breaks,
        /// which do not increment _curBrickCount. It checks the golden trigger, then the special
        /// triggers, then wave progress.
        /// </summary>
        public override void AfterSmallBricksCrash()
        {
            // The >0 test skips the -1 marker; the golden brick is launched with split count 1.
            if (goldenBrickIndex > 0 && goldenBrickIndex == _curBrickCount)
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Golden);
                goldenBrickIndex = -1;
            }

            if (specialBrickName != null)
            {
                // Else-if, so at most one special brick launches per call even if both indices
                // were equal.
                if (specialBrickIndex[0] > 0 && specialBrickIndex[0] == _curBrickCount)
                {
                    LaunchSpecialBrick(specialBrickName);
                    specialBrickIndex[0] = -1;
                }
                else if (specialBrickIndex[1] > 0 && specialBrickIndex[1] == _curBrickCount)
                {
                    LaunchSpecialBrick(specialBrickName);
                    specialBrickIndex[1] = -2;
                }
            }

            // A wave ends three bricks early: with a wave-1 threshold of 10, the move to wave 2
            // happens when the count reaches 8. The next wave's bricks start only when the tip
            // view calls back, which takes 2 s for wave 2 and 3 s for wave 3.
            if (currentWave < 3 && _curBrickCount > waveBrickNumData[currentWave] - 3)
            {
                currentWave++;
                if (currentWave == 3)
                {
                    WindowManager.ShowView("BelmeRixTipView", 10)
                        .GetComponent<BelmeRixTipView>()
                        .Init("WAVE 3/3", 3f, true, () =>
                        {
                            StartCoroutine(LaunchOneWaveNormalFromTop(currentWave));
                        });
                }
                else if (currentWave == 2)
                {
                    WindowManager.ShowView("BelmeRixTipView", 10)
                        .GetComponent<BelmeRixTipView>()
                        .Init("WAVE 2/3", 2f, false, () =>
                        {
                            StartCoroutine(LaunchOneWaveNormalFromTop(currentWave));
                        });
                }
            }
            else
            {
                // Wave 3 arms the boss only when the count equals _normalBrickCount exactly. It
                // stops the top loop, blocks further splits and counting through bossHasShow, and
                // leaves the spawn to Update.
                if (hasBoss && !bossHasShow && currentWave == 3 && _curBrickCount == waveBrickNumData[currentWave])
                {
                    StopLaunch();
                    this.bossHasShow = true;
                    _readyToShowBoss = true;
                }
            }
        }

        /// <summary>
        /// Maps the prefab name to a brick type and passes it to Launch, which routes that type to
        /// its own branch. A name not in this list launches nothing.
        /// </summary>
        private void LaunchSpecialBrick(string PrefabName)
        {
            if (PrefabName.Equals(BelmeRixViewConst.PlaneSateliteBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.SateliteAround);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneStoneBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Stone);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneSnowBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Snow);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneUnknownBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Unknown);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneIceBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Ice);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneDefenseBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Defense);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneShieldBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Shield);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlanePopoShieldBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.PopoShield);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneRobotBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Robot);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneFireBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Fire);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneTwinsBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Twins);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneVirusBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.Virus);
            }
            else if (PrefabName.Equals(BelmeRixViewConst.PlaneBombBreakBrick))
            {
                Launch(1, BrickPosition.Top, CNBBrickBase.CNBPlaneBrickType.BombSplit);
            }
        }

        /// <summary>
        /// Launches one top brick of split count 1 with the default Normal type.
        /// </summary>
        private void GrabBricks(BrickPosition brickPosition)
        {
            lock (new object())
            {
                Launch(1, brickPosition);
            }
        }

        /// <summary>
        /// Each frame it copies the pool, rebuilds the wave data from it and then puts the copy
        /// back, so the pool is the same at the start of each iteration.
        /// </summary>
        private IEnumerator Test()
        {
            while (true)
            {
                List<int> randomBrickList = new List<int>();
                randomBrickList.AddRange(_levelBricksList);

                InitWaveData();
                yield return null;

                _levelBricksList.AddRange(randomBrickList);
            }
        }

        /// <summary>
        /// Splits the pool into three waves by value, where a brick of size s is worth 2^s small
        /// bricks because each split produces two bricks one size down. Each wave list starts with
        /// a size-1 brick worth 2.
        /// </summary>
        private void InitWaveData()
        {
            currentWave = 1;
            waveBrickNumData = new Dictionary<int, int>();
            waveBrickData = new Dictionary<int, List<int>>();
            List<int> waveOneRandomBrick = new List<int>();
            _levelBricksList.Remove(1);
            waveOneRandomBrick.Add(1);
            List<int> waveTwoRandomBrick = new List<int>();
            _levelBricksList.Remove(1);
            waveTwoRandomBrick.Add(1);
            List<int> waveLastRandomBrick = new List<int>();
            _levelBricksList.Remove(1);
            waveLastRandomBrick.Add(1);
            // Wave 1 aims at one seventh of _normalBrickCount, minus 2 for its size-1 brick.
            // Example: with 70 the target is 10 and RandomBrick must fill 8.
            int needWavOneBrickNum = _normalBrickCount / 7;
            int waveOneOwnNum = needWavOneBrickNum - 2;
            RandomBrick(ref waveOneOwnNum, waveOneRandomBrick);
            // RandomBrick leaves the unfilled remainder in waveOneOwnNum, so the threshold is the
            // value actually placed. Filling 8 with one size-3 brick leaves 0, giving a threshold
            // of 10.
            waveBrickNumData.Add(1, (needWavOneBrickNum - waveOneOwnNum));
            waveBrickData.Add(1, waveOneRandomBrick);
            // Wave 2 aims at two sevenths of the total plus whatever wave 1 could not fill. With
            // 70 and nothing carried over, the target is 20 and 18 is left to fill.
            int needWavTwoBrickNum = _normalBrickCount * 2 / 7 + waveOneOwnNum;
            int waveTwoOwnNum = needWavTwoBrickNum - 2;
            RandomBrick(ref waveTwoOwnNum, waveTwoRandomBrick);
            // Thresholds are cumulative: wave 1's threshold plus the value placed in wave 2. With
            // 70 that gives 10 + 20 = 30.
            waveBrickNumData.Add(2, waveBrickNumData[1] + needWavTwoBrickNum - waveTwoOwnNum);
            waveBrickData.Add(2, waveTwoRandomBrick);
            // Wave 3 takes its size-1 brick plus everything left in the pool, and its threshold is
            // the full _normalBrickCount.
            waveBrickNumData.Add(3, _normalBrickCount);
            waveLastRandomBrick.AddRange(_levelBricksList);
            waveBrickData.Add(3, waveLastRandomBrick);
            _levelBricksList.Clear();
        }


        /// <summary>
        /// Greedily spends the needNum budget on random sizes still in the pool. A budget of 8 or
        /// more may take sizes 0 to 3, 4 to 7 may take 0 to 2, 2 to 3 may take 0 to 1, and 1 takes
        /// size 0. Because no pick can exceed the budget, needNum never goes below 0. Example: 13
        /// takes size 3 leaving 5, then size 2 leaving 1, then size 0 leaving 0.
        /// </summary>
        void RandomBrick(ref int needNum, List<int> randomBrickList)
        {
            if (needNum >= 8)
            {
                int size = rand.Next(0, 4);
                // Redraws until it hits a size still in the pool, so the pool must hold at least
                // one size in range when this branch is reached.
                while (!_levelBricksList.Contains(size))
                {
                    size = rand.Next(0, 4);
                }

                _levelBricksList.Remove(size);
                randomBrickList.Add(size);
                needNum = needNum - (int) Mathf.Pow(2, size);
                RandomBrick(ref needNum, randomBrickList);
            }
            else if (needNum >= 4)
            {
                int size = rand.Next(0, 3);
                while (!_levelBricksList.Contains(size))
                {
                    size = rand.Next(0, 3);
                }

                _levelBricksList.Remove(size);
                randomBrickList.Add(size);
                needNum = needNum - (int) Mathf.Pow(2, size);
                RandomBrick(ref needNum, randomBrickList);
            }
            else if (needNum >= 2)
            {
                // Only this branch checks first and stops early when neither size 0 nor size 1 is
                // left, leaving the remainder in needNum.
                if (!_levelBricksList.Contains(0) && !_levelBricksList.Contains(1))
                    return;
                int size = rand.Next(0, 2);
                while (!_levelBricksList.Contains(size))
                {
                    size = rand.Next(0, 2);
                }

                _levelBricksList.Remove(size);
                randomBrickList.Add(size);
                needNum = needNum - (int) Mathf.Pow(2, size);
                RandomBrick(ref needNum, randomBrickList);
            }
            else if (needNum == 1)
            {
                bool canRemove = _levelBricksList.Remove(0);
                if (canRemove)
                {
                    randomBrickList.Add(0);
                    needNum = needNum - 1;
                }

                return;
            }
        }

        /// <summary>
        /// Spawns a wave brick or a split piece. Its size comes from row 0 by split count. The part
        /// comes from oPart when it is given, is 4 for size 3, and otherwise depends on the wave;
        /// the score and fall speed then come from the part and the size.
        /// </summary>
        private void LaunchNormalBrick(Vector2 position,
            int wave,
            int splitCount,
            int oPart = 0,
            bool isSplit = false,
            CNBBrickBase.CNBBrickType brickType = CNBBrickBase.CNBBrickType.None)
        {
            int brickSize = BrickSizeList[0][splitCount];
            float y = (screenSize.y + brickSize) / 2f;
            // Keeps a margin of 25 inside the half-width, and a coin flip mirrors x to either side
            // of the centre.
            float x = rand.Next((int) ((screenSize.x - brickSize - 25) / 2f));
            x = rand.Next(0, 2) == 0 ? x : -x;
            Vector2 velocity = new Vector2();
            int currentPart = 1;
            if (oPart > 0)
            {
                currentPart = oPart;
            }
            else
            {
                if (splitCount == 3)
                {
                    currentPart = 4;
                }
                else
                {
                    currentPart = BelmeRixDataSetting.GetSinglePlanePartByWave(wave);
                }
            }

            float initialNumber = BelmeRixDataSetting.GetSinglePlaneScoreByPart(currentPart);
            float downSpeedBySize = BelmeRixDataSetting.GetSinglePlaneBrickSpeedBySize(splitCount);

            // The angle is drawn from -45 to 45 inclusive; sin and cos keep the speed magnitude
            // the same at any angle.
            int randomDeg = rand.Next(-45, 46);

            velocity.x = Mathf.Sin(Mathf.Deg2Rad * randomDeg) * downSpeedBySize;
            velocity.y = -Mathf.Cos(Mathf.Deg2Rad * randomDeg) * downSpeedBySize;

            // A split piece below the line (height - size - 50)/2 is sent upward. With height 1920
            // and size 175 the line is at 847.5, so a piece at y 800 rises and one at 900 keeps
            // falling.
            if (isSplit && position.y < (screenSize.y - brickSize - 50) / 2f)
            {
                velocity.y = -velocity.y;
            }


            OperateSpeed(ref velocity);
            // Split pieces appear where the parent broke; wave bricks appear at the random point
            // above the top edge.
            LaunchNormalBrick(isSplit ? position : new Vector2(x, y), initialNumber, splitCount, brickSize, velocity, true, brickType);
        }

        private void Launch(int splitCount, BrickPosition brickPosition = BrickPosition.Top,
            CNBBrickBase.CNBPlaneBrickType brickType = CNBBrickBase.CNBPlaneBrickType.Normal)
        {
            // Draws a size from the inclusive range for this split count, then places the brick
            // just above the top edge at a random x within the half-width.
            int brickSize = rand.Next(BrickSizeList[0][splitCount], BrickSizeList[1][splitCount] + 1);
            float y = (screenSize.y + brickSize) / 2f;
            float x = rand.Next((int) ((screenSize.x - brickSize) / 2f));
            x = rand.Next(0, 2) == 0 ? x : -x;
            Vector2 velocity = new Vector2();

            // The score part follows the level's progress, _curBrickCount out of _maxBrickCount.
            int currentPart = BelmeRixDataSetting.GetSinglePlanePartByPercent(this._curBrickCount, _maxBrickCount);

            float initialNumber = BelmeRixDataSetting.GetSinglePlaneScoreByPart(currentPart);
            float downSpeedByPart = BelmeRixDataSetting.GetSinglePlaneDownSpeedByPart(currentPart);

            bool spawnFromLeft = false;

            switch (brickPosition)
            {
                case BrickPosition.Top:
                    // Launches at an angle one time in three and straight down otherwise.
                    if (rand.Next(0, 3) == 0)
                    {
                        var degree = rand.Next(-45, 46);
                        velocity.x = Mathf.Sin(Mathf.Deg2Rad * degree) * speedTopY;
                        velocity.y = -Mathf.Cos(Mathf.Deg2Rad * degree) * speedTopY;
                    }
                    else
                    {
                        velocity.x = 0;
                        velocity.y = -speedTopY;
                    }

                    break;
            }

            // A roll from 1 to 200 picks the kind of brick. Forced types overwrite it with a value
            // inside their own range below; for example Stone becomes 164, which falls in 164 to
            // 165.
            int randomV = rand.Next(1, 201);

            OperateSpeed(ref velocity);

            if (brickType == CNBBrickBase.CNBPlaneBrickType.Golden)
            {
                LaunchBrick(
                    BelmeRixViewConst.PlaneGoldenBrick, new Vector3(x, y, 0), initialNumber,
                    splitCount, brickSize,
                    velocity, CNBBrickBase.CNBPlaneBrickType.Golden, spawnFromLeft);
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.SateliteAround)
            {
                randomV = 154;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Stone)
            {
                randomV = 164;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Snow)
            {
                randomV = 166;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Unknown)
            {
                randomV = 168;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Split)
            {
                randomV = 169;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Ice)
            {
                randomV = 170;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Defense)
            {
                randomV = 171;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Shield)
            {
                randomV = 193;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.PopoShield)
            {
                randomV = 191;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Robot)
            {
                randomV = 189;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Fire)
            {
                randomV = 187;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Virus)
            {
                randomV = 181;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.Twins)
            {
                randomV = 173;
            }
            else if (brickType == CNBBrickBase.CNBPlaneBrickType.BombSplit)
            {
                randomV = 175;
            }

            //普通砖
            if (randomV >= 1 && randomV <= 143)
            {
            }
            //卫星
            else if (randomV >= 144 && randomV <= 163)
            {
                if (brickPosition == BrickPosition.Top)
                {
                    // Satellites start within the middle half of the screen width and fall
                    // straight down.
                    int middleX = rand.Next(-(int) screenSize.x / 4, (int) screenSize.x / 4);
                    velocity.x = 0;

                    OperateSpeed(ref velocity);
                    LaunchBrick(
                        SateliteBrickList[rand.Next(SateliteBrickList.Length)],
                        new Vector3(middleX, y, 0),
                        initialNumber,
                        splitCount, brickSize,
                        velocity, CNBBrickBase.CNBPlaneBrickType.SateliteAround, spawnFromLeft);
                }
            }
            //陨石
            else if (randomV >= 164 && randomV <= 165)
            {
                // Stone and the branches below pass their own fixed size number instead of the
                // rolled brickSize, while y still uses the rolled size.
                if (BelmeRixController.Instance.CurrentGameLevel >= 3 && brickPosition == BrickPosition.Top)
                {
                    LaunchBrick(
                        BelmeRixViewConst.PlaneStoneBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, 176,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Stone, spawnFromLeft);
                }
            }
            //雪球
            else if (randomV >= 166 && randomV <= 167)
            {
                if (BelmeRixController.Instance.CurrentGameLevel >= 8 && brickPosition == BrickPosition.Top)
                {
                    OperateSpeed(ref velocity);
                    LaunchBrick(
                        BelmeRixViewConst.PlaneSnowBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, 190,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Snow, spawnFromLeft);
                }
            }
            //未知
            else if (randomV == 168)
            {
                if (BelmeRixController.Instance.CurrentGameLevel >= 9 && brickPosition == BrickPosition.Top)
                {
                    OperateSpeed(ref velocity);
                    LaunchBrick(
                        BelmeRixViewConst.PlaneUnknownBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, 140,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Unknown, spawnFromLeft);
                }
            }
            //可传送 
            else if (randomV == 169)
            {
            }
            //冰块
            else if (randomV == 170)
            {
                if (BelmeRixController.Instance.CurrentGameLevel >= 4 && brickPosition == BrickPosition.Top)
                {
                    OperateSpeed(ref velocity);
                    LaunchBrick(
                        BelmeRixViewConst.PlaneIceBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, 176,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Ice, spawnFromLeft);
                }
            }
            //防御
            else if (randomV >= 171 && randomV <= 172)
            {
                if (BelmeRixController.Instance.CurrentGameLevel >= 12 && brickPosition == BrickPosition.Top)
                {
                    LaunchBrick(
                        BelmeRixViewConst.PlaneDefenseBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, brickSize,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Defense, spawnFromLeft);
                }
            }
            //双胞胎
            else if (randomV >= 173 && randomV <= 174)
            {
                if (BelmeRixController.Instance.CurrentGameLevel >= 11 && brickPosition == BrickPosition.Top)
                {
                    // Twins always start at x 0.
                    LaunchBrick(
                        BelmeRixViewConst.PlaneTwinsBrick, new Vector3(0, y, 0),
                        initialNumber,
                        splitCount, 69,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Twins, spawnFromLeft);
                }
            }
            //炸弹
            else if (randomV >= 175 && randomV <= 180)
            {
                // Bomb bricks appear only where CurrentGameLevel % 30 is 26 to 29, matching the
                // bomb choice in Init but read from the controller.
                if (Mathf.CeilToInt((BelmeRixController.Instance.CurrentGameLevel % 30) / 5f) == 6 &&
                    brickPosition == BrickPosition.Top)
                {
                    LaunchBrick(
                        BelmeRixViewConst.PlaneBombBreakBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, brickSize,
                        velocity, CNBBrickBase.CNBPlaneBrickType.BombSplit, spawnFromLeft);
                }
            }
            //病毒
            else if (randomV >= 181 && randomV <= 186)
            {
                // Virus bricks appear only where GameLevel % 30 is 16 to 20, read from
                // BelmeRixData as in Init.
                if (Mathf.CeilToInt((BelmeRixData.Instance.GameLevel % 30) / 5f) == 4 && brickPosition == BrickPosition.Top)
                {
                    LaunchBrick(
                        BelmeRixViewConst.PlaneVirusBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, 170,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Virus, spawnFromLeft);
                }
            }
            //火
            else if (randomV >= 187 && randomV <= 188)
            {
                if (BelmeRixController.Instance.CurrentGameLevel >= 7 && brickPosition == BrickPosition.Top)
                {
                    LaunchBrick(
                        BelmeRixViewConst.PlaneFireBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, 250,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Fire, spawnFromLeft);
                }
            }
            //机器人 
            else if (randomV >= 189 && randomV <= 190)
            {
                if (BelmeRixController.Instance.CurrentGameLevel >= 6 && brickPosition == BrickPosition.Top)
                {
                    // Robots get a fixed starting number of 10 and type 0, which LaunchBrick turns
                    // into Square.
                    LaunchBrick(
                        BelmeRixViewConst.PlaneRobotBrick, new Vector3(x, y, 0),
                        10f,
                        splitCount, brickSize,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Robot, spawnFromLeft, 0);
                }
            }
            //泡泡罩
            else if (randomV >= 191 && randomV <= 192)
            {
                if (BelmeRixController.Instance.CurrentGameLevel >= 3 && brickPosition == BrickPosition.Top)
                {
                    LaunchBrick(
                        BelmeRixViewConst.PlanePopoShieldBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, brickSize,
                        velocity, CNBBrickBase.CNBPlaneBrickType.PopoShield, spawnFromLeft);
                }
            }
            //护盾
            else if (randomV >= 193 && randomV <= 194)
            {
                if (BelmeRixController.Instance.CurrentGameLevel >= 2 && brickPosition == BrickPosition.Top)
                {
                    LaunchBrick(
                        BelmeRixViewConst.PlaneShieldBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, brickSize,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Shield, spawnFromLeft);
                }
            }
            else
            {
                //道具
                if (BelmeRixController.Instance.CurrentGameLevel >= 10)
                {
                    // Rolls from 195 to 200 give a tool brick from level 10 on.
                    LaunchBrick(
                        BelmeRixViewConst.PlaneToolBrick, new Vector3(x, y, 0),
                        initialNumber,
                        splitCount, brickSize,
                        velocity, CNBBrickBase.CNBPlaneBrickType.Tool, spawnFromLeft);
                }
            }
        }

        /// <summary>
        /// 雪花buff生效时，速度减半
        /// </summary>
        /// <param name="velocity"></param>
        private void OperateSpeed(ref Vector2 velocity)
        {
            // Applied to each new velocity before launch. Bricks already moving when snow starts
            // are halved separately by SlowAllBricks.
            if (hasSnow)
            {
                velocity.x = velocity.x / 2;
                velocity.y = velocity.y / 2;
            }
        }

        /// <summary>
        /// 产生普通的小移动类型砖块
        /// </summary>
        /// <param name="position"></param>
        /// <param name="initialNumber"></param>
        /// <param name="splitCount"></param>
        /// <param name="brickSize"></param>
        /// <param name="velocity"></param>
        /// <param name="outLaunch"></param>
        /// <param name="brickType"></param>
        private void LaunchNormalBrick(Vector2 position,
            float initialNumber,
            int splitCount,
            int brickSize,
            Vector2 velocity,
            bool outLaunch,
            CNBBrickBase.CNBBrickType brickType = CNBBrickBase.CNBBrickType.None)
        {
            // Spawns a pooled normal brick. SetParent with false keeps the object's local
            // position, rotation and scale instead of its world placement.
            GameObject brick =
                TrashMan.spawn(BelmeRixViewConst.PlaneBrick, position, default(Quaternion));
            brick.transform.SetParent(CNBBrickLauncher.Instance.transform, false);
            if (brickType == CNBBrickBase.CNBBrickType.None)
            {
                // Only fresh wave bricks pick a random shape; split pieces pass in their parent's
                // type, so both halves match it.
                brickType = (rand.Next(0, 2) == 0
                    ? CNBBrickBase.CNBBrickType.Square
                    : CNBBrickBase.CNBBrickType.Diamond);
            }

            brick.GetComponent<CNBPlaneBrick>().Launch(
                new CNBBrickBase.CNBBrickBaseInfo()
                {
                    BrickType = brickType,
                    InitialNumber = initialNumber,
                    SplitCount = splitCount,
                    BrickSizeNum = brickSize
                }, velocity, outLaunch, RigidbodyType2D.Dynamic);
        }

        /// <summary>
        /// Spawns a pooled typed brick. A type of -1 means a coin flip between shapes, 0 means
        /// Square and anything else means Diamond, and the plane brick type is stored in the info.
        /// </summary>
        private void LaunchBrick(string name,
            Vector2 position,
            float initialNumber,
            int splitCount,
            int brickSize,
            Vector2 velocity,
            CNBBrickBase.CNBPlaneBrickType brickType,
            bool outLaunch,
            int type = -1)
        {
            GameObject brick = TrashMan.spawn(name, position, default(Quaternion));
            brick.transform.SetParent(CNBBrickLauncher.Instance.transform, false);
            if (type == -1)
                type = rand.Next(0, 2);
            brick.GetComponent<CNBPlaneBrick>().Launch(
                new CNBBrickBase.CNBBrickBaseInfo()
                {
                    BrickType = type == 0 ? CNBBrickBase.CNBBrickType.Square : CNBBrickBase.CNBBrickType.Diamond,
                    InitialNumber = initialNumber,
                    SplitCount = splitCount,
                    PlaneBrickTypeType = brickType,
                    BrickSizeNum = brickSize
                }, velocity, outLaunch, RigidbodyType2D.Dynamic);
        }

        /// <summary>
        /// Keeps launching while the game status is Gaming.
        /// </summary>
        private IEnumerator LaunchFromTop()
        {
            while (BelmeRixController.Instance.CurGameStatus == BelmeRixStatus.Gaming)
            {
                // Launches 1 to min(round(1 + level/20), 3) bricks per round. Level 1 gives
                // exactly 1, level 40 gives 1 to 3, and level 80 draws 1 to 5 but is capped at 3.
                int grabNum = Mathf.Min(rand.Next(1,
                    Mathf.RoundToInt(1 + BelmeRixController.Instance.CurrentGameLevel / 20f) + 1), 3);
                for (int i = 0; i < grabNum; i++)
                {
                    GrabBricks(BrickPosition.Top);
                    // One frame between bricks within a round.
                    yield return null;
                }

                // Ends once 80% of _maxBrickCount is broken, so with 40 the loop stops at 32 and
                // the waves supply the rest.
                if (_curBrickCount / (_maxBrickCount * 1f) >= 0.8f)
                {
                    break;
                }
                // The snow state is checked every round, so a snow effect lengthens only the waits
                // that begin while it is set.
                yield return hasSnow ? topCreateBallRateWithSnow : topCreateBallRate;
            }
        }


        /// <summary>
        /// 产生大片砖块的过程
        /// </summary>
        /// <param name="wave">第几波</param>
        /// <returns></returns>
        IEnumerator LaunchOneWaveNormalFromTop(int wave)
        {
            // The first size-1 brick gets part 3 or 4 at random, and the rest use the wave's part,
            // or 4 for size 3. Vector2.one is ignored because isSplit is false. There is a 1 s
            // pause after every fifth brick, 2 s under snow, and one frame otherwise.
            List<int> needShowBricks = waveBrickData[wave];
            int showCount = 0;
            bool showOnceMSizePart3Or4 = false;
            foreach (var splitSize in needShowBricks)
            {
                showCount++;
                if (!showOnceMSizePart3Or4 && splitSize ==1)
                {
                    showOnceMSizePart3Or4 = true;
                    LaunchNormalBrick(Vector2.one,wave, splitSize,rand.Next(0, 2) == 0 ? 3 : 4);
                }
                else
                {
                    LaunchNormalBrick(Vector2.one,wave, splitSize);
                }
                if (showCount % 5 == 0)
                {
                    yield return hasSnow ? new WaitForSeconds(2f) : new WaitForSeconds(1f);
                }
                else
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Appends count copies of the size index; a count of zero or less adds nothing.
        /// </summary>
        private void MakeRandomGrab(int count, int value)
        {
            if (count > 0)
            {
                List<int> tempList = new List<int>();
                for (int i = 0; i < count; i++)
                {
                    tempList.Add(value);
                }

                this._levelBricksList.AddRange(tempList);
            }
        }

        /// <summary>
        /// Acts only on Bullet and HitGun destroy types; any other destroy type does nothing here.
        /// </summary>
        public override void AfterBigBricksCrash(CNBBrickBase cnbBrick, Vector3 position)
        {
            if (cnbBrick.destroyType == CNBBrickBase.CNBBrickDestroyType.Bullet)
            {
                // Shake presets: M uses 0, L uses 1 and XL uses 2. Any other size keeps 3 and does
                // not shake, as does a preset index the camera does not have.
                int shakeIndex = 3;
                switch (cnbBrick.CurBrickInfo.BrickSize)
                {
                    case CNBBrickBase.CNBBrickSize.M:
                        shakeIndex = 0;
                        break;
                    case CNBBrickBase.CNBBrickSize.L:
                        shakeIndex = 1;
                        break;
                    case CNBBrickBase.CNBBrickSize.XL:
                        shakeIndex = 2;
                        break;
                }

                if (shakeIndex != 3 && ProCamera2DShake.Instance.ShakePresets.Count > shakeIndex)
                {
                    ShakePreset p = ProCamera2DShake.Instance.ShakePresets[shakeIndex];
                    ProCamera2DShake.Instance.Shake(p);
                }

                // Every brick except the boss gets a break effect, and virus bricks pass an extra
                // colour argument.
                if (cnbBrick.CurBrickInfo.PlaneBrickTypeType != CNBBrickBase.CNBPlaneBrickType.Boss)
                {
                    if (cnbBrick.CurBrickInfo.PlaneBrickTypeType == CNBBrickBase.CNBPlaneBrickType.Virus)
                    {
                        CNBBrickSplitLauncher.Instance.LaunchBrickSplitEffect(position, cnbBrick.CurBrickInfo.BrickSize,
                            "#2E5705");
                    }
                    else
                    {
                        CNBBrickSplitLauncher.Instance.LaunchBrickSplitEffect(position, cnbBrick.CurBrickInfo.BrickSize);
                    }
                }

                switch (cnbBrick.CurBrickInfo.PlaneBrickTypeType)
                {
                    case CNBBrickBase.CNBPlaneBrickType.Golden:
                        BelmeRixCoinCollectionLauncher.Instance.GoldenLaunch(position);
                        break;
                    // Tool bricks trigger AfterSmallBricksCrash without raising _curBrickCount, so
                    // they can fire pending triggers but never advance a wave.
                    case CNBBrickBase.CNBPlaneBrickType.Tool:
                        BelmeRixToolsLauncher.Instance.Launch(position);
                        //直接碎片删除，并发射下一个
                        AfterSmallBricksCrash();
                        break;
                    case CNBBrickBase.CNBPlaneBrickType.BombSplit:
                        // Bursts into five Stone bricks of size 100 and split count 1. They start
                        // within ±150 x and ±50 y of the break, fall at -20 y with x drawn from
                        // -20 to 19, and inherit the parent's _oldNumber.
                        for (int i = 0; i < 5; i++)
                        {
                            LaunchBrick(BelmeRixViewConst.PlaneSubStoneBrick,
                                new Vector2(rand.Next((int) position.x - 150, (int) position.x + 150),
                                    rand.Next((int) position.y - 50, (int) position.y + 50)),
                                cnbBrick._oldNumber, 1, 100,
                                new Vector2(rand.Next(-20, 20), -20), CNBBrickBase.CNBPlaneBrickType.Stone, false);
                        }

                        break;
                    case CNBBrickBase.CNBPlaneBrickType.Snow:
                        SlowAllBricks();
                        break;
                    case CNBBrickBase.CNBPlaneBrickType.Boss:
                        // Clearing bossHasShow lets StartLaunch and ReStartLaunch run again.
                        BelmeRixController.Instance.ChangeUpGradeProcess(5);
                        bossHasShow = false;
                        break;
                    case CNBBrickBase.CNBPlaneBrickType.Virus:
                        VirusInDistance(position);
                        break;
                    case CNBBrickBase.CNBPlaneBrickType.Normal:
                        // Every broken size-0 normal brick gives the tools launcher a chance to
                        // drop a tool, even during the boss phase.
                        if (cnbBrick.CurBrickInfo.SplitCount == 0)
                        {
                            BelmeRixToolsLauncher.Instance.LaunchFromNormalBrick(position);
                        }

                        if (!bossHasShow)
                        {
                            // A split brick becomes two bricks one size smaller, so a size-2 brick
                            // ends as four counted size-0 breaks. During the boss phase nothing
                            // splits or counts.
                            if (cnbBrick.CurBrickInfo.SplitCount > 0)
                            {
                                LaunchNormalBrick(
                                    position,
                                    currentWave, cnbBrick.CurBrickInfo.SplitCount - 1, 0, true,
                                    cnbBrick.CurBrickInfo.BrickType);
                                LaunchNormalBrick(
                                    position,
                                    currentWave, cnbBrick.CurBrickInfo.SplitCount - 1, 0, true,
                                    cnbBrick.CurBrickInfo.BrickType);
                            }
                            else
                            {
                                _curBrickCount++;
                                BelmeRixCoinCollectionLauncher.Instance.Launch(position);
                                AfterSmallBricksCrash();
                                BelmeRixController.Instance.ChangeUpGradeProcess(1, hasBoss);
                            }
                        }

                        break;
                    default:
                        // All other plane types, such as Stone or Fire, drop coins and run the
                        // triggers without adding to _curBrickCount.
                        BelmeRixToolsLauncher.Instance.LaunchFromNormalBrick(position);
                        if (!bossHasShow)
                        {
                            BelmeRixCoinCollectionLauncher.Instance.Launch(position);
                            AfterSmallBricksCrash();
                        }

                        break;
                }
            }
            else if (cnbBrick.destroyType == CNBBrickBase.CNBBrickDestroyType.HitGun)
            {
                // A HitGun destruction shows only the break effect, with no coins, count or
                // triggers.
                CNBBrickSplitLauncher.Instance.LaunchBrickSplitEffect(position, cnbBrick.CurBrickInfo.BrickSize);
            }
        }

        private void Update()
        {
            // Waits until the plane is above all balls, then shows the boss after 1 s. The flag is
            // cleared at once so the delay is started only once.
            if (_readyToShowBoss && CNBBrickLauncher.Instance.IsPlaneAboveAllBalls())
            {
                StartCoroutine(CNBCoroutineUtil.DelayAction(1.0f, StartShowBoss));
                _readyToShowBoss = false;
            }
        }

        private void StartShowBoss()
        {
            // If the game left the Gaming state during the delay, the boss is not shown.
            if (BelmeRixController.Instance.CurGameStatus != BelmeRixStatus.Gaming)
            {
                return;
            }

            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnBossShow);
            WindowManager.ShowView("CNBBossHPView", 10);
            StartCoroutine(ShowBoss());
        }

        IEnumerator ShowBoss()
        {
            // The HP view opens first, and the boss arrives 3 s later at 300 units above the top
            // edge.
            yield return new WaitForSeconds(3f);
            GameObject boss = TrashMan.spawn("CNBPlaneBoss00" + bossIndex,
                new Vector2(0, BelmeRixDataSetting.ScreenBorderSize.y / 2 + 300), default(Quaternion));
            boss.transform.SetParent(this.transform, false);
            boss.GetComponent<CNBPlaneBoss>().Launch(
                new CNBBrickBase.CNBBrickBaseInfo()
                {
                    BrickType = CNBBrickBase.CNBBrickType.Diamond,
                    InitialNumber = BelmeRixDataSetting.GetSinglePlaneScoreByPart(4) *
                                    (Mathf.FloorToInt(BelmeRixController.Instance.CurrentGameLevel / 31f) * 30 + 50),
                    SplitCount = 0,
                    PlaneBrickTypeType = CNBBrickBase.CNBPlaneBrickType.Boss,
                    BrickSizeNum = 0
                }, Vector2.one, true, RigidbodyType2D.Dynamic);
        }

        /// <summary>
        /// Triggered by a broken snow brick. It needs a ParticleSystem on this object and a
        /// Rigidbody2D on every child.
        /// </summary>
        public void SlowAllBricks()
        {
            gameObject.GetComponent<ParticleSystem>().Play();

            hasSnow = true;
            //先获取当前物体里面的  活着的  没销毁的  砖块数目，进行减速 ,有可能出现减速之后，这个砖块消失之后，过几秒再出生，已经是加速之后的情况
            List<GameObject> beenSlow = new List<GameObject>();
            // Remembers the halved bricks so that only they are sped back up; bricks launched
            // during snow were halved by OperateSpeed and are not doubled.
            int childCount = this.transform.childCount;
            if (childCount > 0)
            {
                for (int i = 0; i < childCount; i++)
                {
                    beenSlow.Add(this.transform.GetChild(i).gameObject);
                    Rigidbody2D tempRigidBody = this.transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>();
                    tempRigidBody.velocity = new Vector2(tempRigidBody.velocity.x / 2, tempRigidBody.velocity.y / 2);
                }
            }

            // After the delay of 5, the snow state ends and each remembered brick that is still
            // active has its velocity doubled.
            StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
            {
                hasSnow = false;
                for (var i = 0; i < beenSlow.Count; i++)
                {
                    if (beenSlow[i].activeSelf)
                    {
                        Rigidbody2D tempRigidBody = beenSlow[i].GetComponent<Rigidbody2D>();
                        tempRigidBody.velocity = new Vector2(tempRigidBody.velocity.x * 2, tempRigidBody.velocity.y * 2);
                    }
                }
            }, 5));
        }

        public override void ClearScene()
        {
            // The child count is read before the loop, and each pass takes the first child and
            // zeroes its number before despawning it. bossHasShow is reset afterwards.
            int childCount = this.transform.childCount;
            if (childCount > 0)
            {
                for (int i = 0; i < childCount; i++)
                {
                    GameObject obj = this.transform.GetChild(0).gameObject;
                    obj.GetComponent<CNBBrickBase>()._curNumber = 0;
                    if (obj != null)
                    {
                        TrashMan.despawn(obj);
                    }
                }
            }

            bossHasShow = false;
        }

        public override void ClearSceneInDistance(Vector3 position)
        {
            int childCount = this.transform.childCount;
            // The world position is converted into the parent's space and compared with each
            // child's localPosition against a radius of 750.
            Vector3 localPosition = this.transform.parent.InverseTransformPoint(position);
            if (childCount > 0)
            {
                // Matches are collected first and despawned afterwards, so despawning does not
                // disturb the index walk over the children.
                List<GameObject> clearBricksList = new List<GameObject>();
                for (int i = 0; i < childCount; i++)
                {
                    GameObject obj = this.transform.GetChild(i).gameObject;
                    if (obj != null)
                    {
                        if (Vector3.Distance(obj.transform.localPosition, localPosition) < 750f)
                        {
                            clearBricksList.Add(obj);
                        }
                    }
                }

                foreach (var ob in clearBricksList)
                {
                    ob.GetComponent<CNBPlaneBrick>()._curNumber = 0;
                    // Sets the destroy type that AfterBigBricksCrash branches on.
                    ob.GetComponent<CNBPlaneBrick>().destroyType = CNBBrickBase.CNBBrickDestroyType.Bullet;
                    TrashMan.despawn(ob);
                }
            }
        }

        /// <summary>
        /// Called when a virus brick is shot. It doubles the velocity of every child within 750 of
        /// the position, whatever its type, and destroys nothing.
        /// </summary>
        private void VirusInDistance(Vector3 position)
        {
            int childCount = this.transform.childCount;
            Vector3 localPosition = position;
            if (childCount > 0)
            {
                List<GameObject> clearBricksList = new List<GameObject>();
                for (int i = 0; i < childCount; i++)
                {
                    GameObject obj = this.transform.GetChild(i).gameObject;
                    if (obj != null)
                    {
                        if (Vector3.Distance(obj.transform.localPosition, localPosition) < 750f) 
                        {
                            clearBricksList.Add(obj);
                        }
                    }
                }

                foreach (var ob in clearBricksList)
                {
                    ob.GetComponent<CNBPlaneBrick>()._rb.velocity = new Vector2(ob.GetComponent<CNBPlaneBrick>()._rb.velocity.x*2,ob.GetComponent<CNBPlaneBrick>()._rb.velocity.y*2);
                }
            }
        }
    }
}
