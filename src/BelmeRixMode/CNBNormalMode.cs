/*
 * Launches and splits bricks for the normal mode. Init fills a pool with one split count (0 to 3)
 * per brick of the level and sets launcher totals and colour thresholds, so it must run before
 * StartLaunch. Once started, Update launches a brick when the scene has no small bricks or after a
 * timed wait the data setting approves, and AfterSmallBricksCrash can launch early. Each launch
 * draws a random pool entry. AfterBigBricksCrash halves a crashed brick into two, or at the last
 * level pays coins.
 */
using System.Collections.Generic;
using BelmeRix;
using BelmeRixModel;
using CNBRoot;
using UnityEngine;

namespace BelmeRixMode {
    public class CNBNormalMode : BelmeRixModeBase {
        /// <summary>
        /// UTC milliseconds of the last launch or StartLaunch; the timed wait in CheckBricksLaunch
        /// counts from here.
        /// </summary>
        private long _lastLaunchTime;
        /// <summary>
        /// UTC milliseconds of the last crash-driven launch or StartLaunch; plain timed launches
        /// leave it unchanged.
        /// </summary>
        private long _lastBrickCrashTime;

        /// <summary>
        /// Split counts still to launch, one entry per brick; once it is empty, GrabBricks does
        /// nothing until Init refills it.
        /// </summary>
        private List<int> _levelBricksList = null;
        /// <summary>
        /// Pool size at Init, used as the denominator for each brick's score position.
        /// </summary>
        private int _maxBrickCount;
        private int _curBrickCount;
        private bool _canLaunchBrick;

        public override void Init () {
            // Indexes by the current level, so a level missing from the table throws
            // KeyNotFoundException.
            var data = BelmeRixDataSetting.LevelBrickCountControllDic[CNBData.BelmeRixData.Instance.GameLevel];
            if (_levelBricksList == null) {
                _levelBricksList = new List<int> ();
            }
            if (_levelBricksList.Count > 0) {
                _levelBricksList.Clear ();
            }
            var smallBrickCount = data.SmallBricksCount;
            var middleBrickCount = data.MiddleBricksCount;
            var largeBrickCount = data.LargeBricksCount;
            var veryLargeBrickCount = data.VeryLargeBricksCount;
            MakeRandomGrab (smallBrickCount, 0);
            MakeRandomGrab (middleBrickCount, 1);
            MakeRandomGrab (largeBrickCount, 2);
            MakeRandomGrab (veryLargeBrickCount, 3);
            // Counts the smallest bricks the level can produce, with each split level doubling
            // them: 3 small, 2 middle and 1 large give 3 + 4 + 4 = 11.
            CNBBrickLauncher.Instance.MaxSmallBrickCount = smallBrickCount + middleBrickCount * 2 + largeBrickCount * 4 + veryLargeBrickCount * 8;
            _maxBrickCount = _levelBricksList.Count;
            _curBrickCount = 0;

            // The threshold array is sized to the colour list only when it is absent or empty; an
            // existing array keeps its length.
            if (CNBBrickLauncher.Instance.BricksColorChangeLimit == null || CNBBrickLauncher.Instance.BricksColorChangeLimit.Length <= 0) {
                CNBBrickLauncher.Instance.BricksColorChangeLimit = new float[CNBBrickLauncher.Instance.BrickColorList.Count];
            }

            var minAndMaxSingleBrickScoreAtCurLevel = BelmeRixDataSetting.GetMinAndMaxSingleBrickScoreAtCurLevel ();
            // Spreads thresholds evenly from the level's minimum to its maximum single-brick
            // score: min 10, max 50 and 5 colours give a step of 10 and limits 10, 20, 30, 40, 50.
            var delat = (minAndMaxSingleBrickScoreAtCurLevel.y - minAndMaxSingleBrickScoreAtCurLevel.x) / (CNBBrickLauncher.Instance.BrickColorList.Count - 1);
            for (int i = 0; i < CNBBrickLauncher.Instance.BricksColorChangeLimit.Length; i++) {
                CNBBrickLauncher.Instance.BricksColorChangeLimit[i] = minAndMaxSingleBrickScoreAtCurLevel.x + delat * i;
            }
        }

        /// <summary>
        /// Resets both timers so every wait counts from the moment launching starts.
        /// </summary>
        public override void StartLaunch () {
            _canLaunchBrick = true;
            _lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds ();
            _lastBrickCrashTime = TimeUtils.GetCurrentUTCMilliSeconds ();
        }

        public override void ReStartLaunch () {
            StartLaunch ();
        }

        public override void StopLaunch () {
            _canLaunchBrick = false;
        }

        /// <summary>
        /// Launches early after a small brick breaks, but only when the data setting approves the
        /// scene count and crash progress, the crash wait has passed since the last such launch,
        /// and BrickLaunchOutsideTrigger is set. Both timers reset, so the regular wait restarts
        /// too.
        /// </summary>
        public override void AfterSmallBricksCrash () {
            if (BelmeRixDataSetting.CanLaunchBrickAfterBrickSmallBrick (CNBBrickLauncher.Instance.GetSceneAllSmallBricks (), CNBBrickLauncher.Instance.SmallBrickCrashProcess ())) {
                if (TimeUtils.GetCurrentUTCMilliSeconds () - _lastBrickCrashTime >= 1000f * BelmeRixDataSetting.BrickLaunchWaitForSecondsForLastBrickCrash && CNBBrickLauncher.Instance.BrickLaunchOutsideTrigger) {
                    _lastBrickCrashTime = TimeUtils.GetCurrentUTCMilliSeconds ();
                    _lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds ();
                    GrabBricks ();
                }
            }
        }

        private void Update () {
            if (_canLaunchBrick) {
                CheckBricksLaunch();
            }
        }
        private void CheckBricksLaunch () {
            if (BelmeRixController.Instance.CurGameStatus == BelmeRix.BelmeRixStatus.Gaming) {
                var curBrickCount = CNBBrickLauncher.Instance.GetSceneAllSmallBricks ();
                // An empty scene launches at once, without waiting.
                if (curBrickCount <= 0) {
                    _lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds ();
                    GrabBricks ();
                } else if (TimeUtils.GetCurrentUTCMilliSeconds () - _lastLaunchTime >= 1000f * BelmeRixDataSetting.BrickLaunchWaitForSecondsForLast) {
                    // The timer resets even when the check below refuses, so the next try comes a
                    // full wait later.
                    _lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds ();
                    if (BelmeRixDataSetting.CanLaunchBrickNotCrashBrickInTime (curBrickCount)) {
                        GrabBricks ();
                    }
                }
            }
        }
		
        private void GrabBricks () {
            // An empty pool makes this a no-op, which ends launching for the level.
            if (_levelBricksList != null && _levelBricksList.Count > 0) {
                lock (new object ()) {
                    _curBrickCount++;
                    Debug.Log ("[CNBBrickLauncher] GrabBricks: _curBrickCount -> " + _curBrickCount);
					
                    int brickSplitCount = _levelBricksList[UnityEngine.Random.Range (0, _levelBricksList.Count)];
                    // The first brick of a level is forced to split count 1 when the pool holds
                    // one, so Remove below always takes out the launched brick.
                    if (_curBrickCount == 1 && _levelBricksList.Contains (1)) {
                        brickSplitCount = 1;
                    }
                    Debug.Log ("[CNBBrickLauncher] GrabBricks: brick size -> " + brickSplitCount);
				
                    // List.Remove deletes the first equal value; entries with the same split count
                    // are interchangeable.
                    _levelBricksList.Remove (brickSplitCount);

                    // The score depends on the brick's place in the level's sequence, e.g. the 3rd
                    // of 10 bricks.
                    Launch (brickSplitCount, BelmeRixDataSetting.GetSingleBrickScoreByPercent (_curBrickCount, _maxBrickCount));
                }
            }
        }
        private void Launch (int splitCount,float initialNumber) {
            // The height is a random fraction of screen height between the two list bounds,
            // shifted so 0 is screen centre: height 10 and fraction 0.7 give 7 - 5 = 2.
            var size = BelmeRixDataSetting.BrickSizeList[splitCount];
            var scrBorderSize = BelmeRixDataSetting.ScreenBorderSize;
            var launchHeight = scrBorderSize.y * UnityEngine.Random.Range (BelmeRixDataSetting.BrickLaunchHeightList[0], BelmeRixDataSetting.BrickLaunchHeightList[1]) - scrBorderSize.y / 2f;
            var isInLeft = UnityEngine.Random.Range (0, 2) == 0;
            // A coin flip puts the brick's centre half its size beyond the right or left edge, so
            // it starts just off screen.
            var xPos = isInLeft ? (scrBorderSize.x + size) / 2f : -(scrBorderSize.x + size) / 2f;
            GameObject go = TrashMan.spawn (BelmeRixViewConst.Brick, new Vector2 (xPos, launchHeight));
            // With false, the spawn coordinates are kept as local coordinates under the launcher.
            go.transform.SetParent (CNBBrickLauncher.Instance.transform, false);
            BelmeRix.CNBBrick brick = go.GetComponent<BelmeRix.CNBBrick> ();
            var brickInfo = new BelmeRix.CNBBrick.CNBBrickInfo {
                BrickType = UnityEngine.Random.Range (0, 2) == 0 ? CNBBrickBase.CNBBrickType.PureColor : CNBBrickBase.CNBBrickType.MainBrick,
                InitialNumber = initialNumber,
                SplitCount = splitCount,
            };
            // The horizontal speed points toward the centre: a brick on the negative side moves
            // right.
            brick.Launch (brickInfo, (xPos < 0f ? Vector2.right : Vector2.left) * BelmeRixDataSetting.BrickInitialLaunchSpeed.x, true, RigidbodyType2D.Dynamic);
        }


        /// <summary>
        /// Appends count copies of value; the random choice happens later in GrabBricks, and zero
        /// or negative counts add nothing.
        /// </summary>
        private void MakeRandomGrab (int count, int value) {
            if (count > 0) {
                var template = new List<int> ();
                for (var i = 0; i < count; ++i) {
                    template.Add (value);
                }
                _levelBricksList.AddRange (template);
            }
        }

        /// <summary>
        /// Plays the split effect at once, works out child speeds inside Loom.RunAsync, and queues
        /// all spawning and launcher calls with Loom.QueueOnMainThread.
        /// </summary>
        public override void AfterBigBricksCrash (CNBBrickBase cnbBrick, Vector3 position) {
            BelmeRix.CNBBrickSplitLauncher.Instance.LaunchBrickSplitEffect (position, cnbBrick.CurBrickInfo.BrickSize, null);
            Loom.RunAsync (() => {
                CNBBrickBase.CNBBrickBaseInfo curBrickInfo = cnbBrick.CurBrickInfo;
                var leftSplitCount = cnbBrick.LeftSplitCount;
                if (leftSplitCount > 0) {
                    leftSplitCount--;
                    float speedX = 0, speedY = 0;
                    // The two halves are pushed apart by half the size difference between the
                    // parent and child sizes: the first lands at -delat and the second at +delat
                    // from the original point.
                    var delat = (BelmeRixDataSetting.BrickSizeList[leftSplitCount + 1] - BelmeRixDataSetting.BrickSizeList[leftSplitCount]) / 2f;
                    var speedRadio = BelmeRixDataSetting.BrickSplitInitialSpeed[leftSplitCount] * 1.2f;
                    speedX = BelmeRixDataSetting.BrickBouncingSpeed[0].x;
                    var angleTan = Mathf.Tan (BelmeRixDataSetting.BrickSplitInitialAngle[leftSplitCount] * Mathf.PI / 180);
                    // Vertical speed is speedX times the tangent of the split angle, scaled by the
                    // parent level's gravity over level 1's: speedX 3, 45 degrees and a ratio of 2
                    // give 6.
                    speedY = speedX * angleTan * BelmeRixDataSetting.BrickFallDownGravityScale[leftSplitCount + 1] / BelmeRixDataSetting.BrickFallDownGravityScale[1];
                    Loom.QueueOnMainThread (() => {
                        for (int i = 0; i < 2; i++) {
                            // Index 0 spawns left of the crash point and moves left; index 1
                            // mirrors it to the right.
                            GameObject go = TrashMan.spawn (BelmeRixViewConst.Brick, position + new Vector3 (i == 0 ? -delat : delat, 0));
                            go.transform.SetParent (CNBBrickLauncher.Instance.gameObject.transform, false);
                            BelmeRix.CNBBrick brick = go.GetComponent<BelmeRix.CNBBrick> ();
                            // The child's number halves but never drops below 1: 7 becomes 3.5,
                            // and 1.5 becomes 1.
                            var brickInfo = new BelmeRix.CNBBrick.CNBBrickInfo {
                                BrickType = curBrickInfo.BrickType,
                                InitialNumber = Mathf.Max (curBrickInfo.InitialNumber / 2f, 1f),
                                SplitCount = leftSplitCount,
                            };
                            brick.Launch (brickInfo, new Vector2 (i == 0 ? -speedX : speedX, speedY), false, RigidbodyType2D.Dynamic);
                        }
                    });
                } else {
                    // A brick with no splits left pays coins at its position, may trigger an early
                    // launch, and adds 1 to upgrade progress.
                    Loom.QueueOnMainThread (() => {
                        BelmeRix.BelmeRixCoinCollectionLauncher.Instance.Launch (position);
                        AfterSmallBricksCrash ();
                        BelmeRix.BelmeRixController.Instance.ChangeUpGradeProcess (1, false);
                    });
                }
            });
        }

        public override void ClearScene () {
            // The count is read once and each pass takes the first child, so clearing all of them
            // needs each despawn to move that child out from under this transform.
            var childCount = this.transform.childCount;
            if (childCount > 0) {
                for (int i = 0; i < childCount; ++i) {
                    GameObject childObj = this.transform.GetChild (0).gameObject;
                    if (childObj != null) {
                        TrashMan.despawn (childObj);
                    }
                }
            }
        }
        
        public override void ClearSceneInDistance (Vector3 position) {}
    }

}
