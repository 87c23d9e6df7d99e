/*
 * Runs one play session of the ball-blasting game as a single scene-wide controller. It holds the
 * current status, score, coins, upgrade progress and revival count, and drives the brick launcher,
 * bullet launcher, gun carriage and windows through their singletons. A session goes LoadGame,
 * then ResetGame and GameStart; ChangeUpGradeProcess raises a level-up flag that Update turns into
 * LevelUpGrade; GameOver either waits for a revival (GameContinue) or ends the run. Every status
 * change goes through the CurGameStatus setter, which notifies listeners and switches the audio
 * and the countdowns of timed add-ons.
 */
namespace BelmeRix {
    using CNBData;
    using CNBRoot;
    using CNBView;
    using TalreTia;
    using DG.Tweening;
    using GiftVideoAds;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TrashBin;
    using UnityEngine;
    using UnityEngine.UI;

    public class BelmeRixController : MonoSingleton<BelmeRixController>
    {
        /// <summary>
        /// Read from BelmeRixSetUp in LoadGame; Popodino and Plane mode differ in how bricks are
        /// initialised, cleared and removed after a revival.
        /// </summary>
        public BelmeRixModeConfig.BelmeRixModeType CurGameMode;
        private BelmeRixStatus _curGameStatus;
        /// <summary>
        /// The level being played; LevelUpGrade compares it with the stored highest level to decide
        /// whether progress and vitality advance.
        /// </summary>
        public int CurrentGameLevel = 1;
        /// <summary>
        /// Physics layer indices; the gun carriage is moved to the invincible layer while a
        /// level-up plays out.
        /// </summary>
        public static readonly int CNBBulletLayer = 8;
        public static readonly int CNBBrickLayer = 9;
        public static readonly int CNBBorderLayer = 10;
        public static readonly int CNBCollectionLayer = 11;
        public static readonly int CNBGunCarriageLayer = 12;
        public static readonly int CNBIsolateLayer = 13;
        public static readonly int CNBBrickInitialLayer = 14;
        public static readonly int CNBGunCarriageInvincibleLayer = 15;
        public static readonly int CNBTopBorderLayer = 16;
        public static readonly int CNBTopBrickLayer = 17;
        public static readonly int CNBCollisionBrickLayer = 18;
        /// <summary>
        /// Key of the revival count in the Hashtable posted with OnGameContinue.
        /// </summary>
        public const string CNBRevivalTimes = "CNBRevivalTimes";
        /// <summary>
        /// Subtracted from vitality both in GameStart and in GameContinueAfterLevelUpGrade, so each
        /// round of a run costs it.
        /// </summary>
        public const int PNBEachGameNeedEnergy = 3;
        /// <summary>
        /// True until the first ResetGameData, which skips the coin and tool launcher Init and the
        /// score and progress notifications on that first call.
        /// </summary>
        private bool firstStart = true;
        [HideInInspector]
        public float CurScore;
        [HideInInspector]
        public int CurDiamond;
        [HideInInspector]
        public float CurUpGradeProcess;
        /// <summary>
        /// Bricks counted toward the level goal; compared with the launcher's MaxSmallBrickCount to
        /// raise _readyToLevelUp.
        /// </summary>
        private int _curUpGradeProcessBrickCount;
        /// <summary>
        /// Reset per run in ResetGameData and kept across level-ups, so revivals are limited per
        /// run and not per level.
        /// </summary>
        private int _curRevivalTimes;
        /// <summary>
        /// Reset only in ResetGame; a non-zero value lets CanShowGameResultBonus pass without
        /// enough progress.
        /// </summary>
        private int _curLevelUpTimes;
        /// <summary>
        /// Set by ChangeUpGradeProcess and consumed by Update once the plane is above all balls.
        /// </summary>
        private bool _readyToLevelUp;
        private int _curLevelCoin;
        private const float GamingBgAudioVolume = 0.6f;
        private const float GamingBgReduceVolume = 0.2f;
        public const float MainBgAudioVolume = 0.6f;
        public const float MainBgReduceVolume = 0.2f;
        /// <summary>
        /// Brick that hit the gun carriage, kept by GotoGameOverUI so GameContinue can remove it or
        /// restore its colour.
        /// </summary>
        private CNBBrick _curColliderBrick;

        private void Awake()
        {
            // Sets the singleton instance directly so other components can reach the controller as
            // soon as it wakes.
            MonoSingleton<BelmeRixController>.instance = this;
        }

        /// <summary>
        /// Despawn handler for pooled brick bins hooked by RegisterEvent. Despawns outside Gaming
        /// or Guide are ignored, which is why ResetGame sets Idle before ClearScene: clearing the
        /// scene then is not counted as blasted balls.
        /// </summary>
        private void BinOnDespawnedEvent(GameObject brickObject)
        {
            lock (new object())
            {
                if ((CurGameStatus == BelmeRixStatus.Gaming) || (CurGameStatus == BelmeRixStatus.Guide))
                {
                    Vector3 position;
                    // UI bricks are placed by anchoredPosition, others by localPosition, so the
                    // crash position is read in the matching space.
                    RectTransform rectTransform = brickObject.transform as RectTransform;
                    if (rectTransform != null)
                    {
                        position = rectTransform.anchoredPosition;
                    }
                    else
                    {
                        position = brickObject.transform.localPosition;
                    }
                    CNBBrickBase brick = brickObject.GetComponent<CNBBrickBase>();
                    if (brick != null)
                    {
                        Singleton<EventLogger>.Instance.LogEvent("ball_blast", "size", brick.CurBrickInfo.BrickSize.ToString(), null);
                        Singleton<CNBDataMananger>.Instance.BlastBalls++;
                        MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyBlastBalls++;
                        // Passes the brick and where it vanished to the launcher, which handles
                        // what follows a big brick's crash.
                        MonoSingleton<CNBBrickLauncher>.Instance.AfterBigBricksCrash(brick, position);
                    }
                }
            }
        }

        /// <summary>
        /// Needs coins this level and either enough progress or at least one level-up. Example with
        /// a trigger of 0.5: progress 0.6 and 20 coins gives true; progress 0.3 after one level-up
        /// with 20 coins gives true; 0 coins always gives false.
        /// </summary>
        public bool CanShowGameResultBonus()
        {
            return ((CurUpGradeProcess >= BelmeRixDataSetting.ResultBonusTriggerPercent) || (_curLevelUpTimes > 0)) && (_curLevelCoin > 0);
        }

        /// <summary>
        /// Progress is a fraction of MaxSmallBrickCount. Example with 40: dealtCount 10 adds 0.25,
        /// and the fourth such call brings the count to 40, sets the level-up flag and stops
        /// launching. With hasBoss the flag is never set here. The notification is posted even for
        /// zero, which the reset paths use to refresh the display.
        /// </summary>
        public void ChangeUpGradeProcess(int dealtCount, bool hasBoss = false)
        {
            CurUpGradeProcess += ((float) dealtCount) / MonoSingleton<CNBBrickLauncher>.Instance.MaxSmallBrickCount;
            _curUpGradeProcessBrickCount += dealtCount;
            if (!hasBoss && (_curUpGradeProcessBrickCount >= MonoSingleton<CNBBrickLauncher>.Instance.MaxSmallBrickCount))
            {
                _readyToLevelUp = true;
                MonoSingleton<CNBBrickLauncher>.Instance.StopLaunch();
            }
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUpGradeProcessChange);
        }

        /// <summary>
        /// First-level tutorial check run from Update in Popodino mode. It stops at the first
        /// falling, not yet checked brick close enough to the carriage, pauses time and opens the
        /// guide.
        /// </summary>
        private void CheckGuide()
        {
            foreach (GameObject brickObject in MonoSingleton<CNBBrickLauncher>.Instance.GetAllBrick())
            {
                CNBBrick brick = brickObject.GetComponent<CNBBrick>();
                Vector2 gunCarriagePosition = ((RectTransform) MonoSingleton<CNBGunCarriage>.Instance.gameObject.transform).anchoredPosition;
                Vector2 brickPosition = ((RectTransform) brickObject.transform).anchoredPosition;
                // The brick position is shifted up by a fixed amount before measuring against the
                // carriage.
                brickPosition += new Vector2(0f, 357f);
                float distanceX = Mathf.Abs(gunCarriagePosition.x - brickPosition.x);
                // Half the brick's size, by its LeftSplitCount, is taken off each axis so the
                // distance is roughly to the brick's edge. Example: dx 100 and dy 80 with size 80
                // gives 60 and 40, so distance is about 72.1.
                distanceX -= BelmeRixDataSetting.BrickSizeList[brick.LeftSplitCount] / 2f;
                float distanceY = Mathf.Abs(brickPosition.y - gunCarriagePosition.y);
                distanceY -= BelmeRixDataSetting.BrickSizeList[brick.LeftSplitCount] / 2f;
                float distance = Mathf.Sqrt(Mathf.Pow(distanceX, 2f) + Mathf.Pow(distanceY, 2f));
                if (((distance < BelmeRixDataSetting.GuideBrickGunCarriageTriggerDistance) && (CurGameStatus == BelmeRixStatus.Gaming)) && (!brick.HasCheckGuide && brick.IsFallingDown))
                {
                    CurGameStatus = BelmeRixStatus.Guide;
                    // Freezing time keeps the brick in place while the guide is shown;
                    // HasCheckGuide stops the same brick from triggering again.
                    Time.timeScale = 0f;
                    brick.HasCheckGuide = true;
                    // The guide side follows the brick's side, except near the screen edges.
                    // Example with a screen width of 1080: threshold 270, so a carriage at x -300
                    // forces isLeft false and at x 300 forces true.
                    bool isLeft = gunCarriagePosition.x < brickPosition.x;
                    float sideThreshold = BelmeRixDataSetting.ScreenBorderSize.x / 4f;
                    if (gunCarriagePosition.x < -sideThreshold)
                    {
                        isLeft = false;
                    }
                    if (gunCarriagePosition.x > sideThreshold)
                    {
                        isLeft = true;
                    }
                    Singleton<CNBTopWindow>.Instance.ShowPlayGameGuide(gunCarriagePosition, brick.gameObject, isLeft);
                    break;
                }
            }
        }

        /// <summary>
        /// Resumes a run after a revival offer from GameOver. It counts the revival, restores time,
        /// gives the carriage a spell of invincibility and deals with the brick that ended the run
        /// before launching and firing again. A call while already Gaming does nothing.
        /// </summary>
        internal void GameContinue()
        {
            if (CurGameStatus != BelmeRixStatus.Gaming)
            {
                CurGameStatus = BelmeRixStatus.Gaming;
                Singleton<EventLogger>.Instance.LogEvent("video_revive", "action", "revive", null);
                Singleton<EventLogger>.Instance.OnGameUse("video_revive", 1, 0.0);
                this._curRevivalTimes++;
                Time.timeScale = 1f;
                MonoSingleton<CNBBulletLauncher>.Instance.Init();
                if (this.CurGameMode == BelmeRixModeConfig.BelmeRixModeType.Plane)
                {
                    MonoSingleton<CNBGunCarriage>.Instance.Show(true);
                }
                MonoSingleton<CNBGunCarriage>.Instance.Invincible();
                CNBBrick curColliderBrick = this._curColliderBrick;
                if (curColliderBrick != null)
                {
                    // In Popodino mode the colliding brick is taken out of play: its Rigidbody2D
                    // is destroyed and the object goes back to the pool. In other modes it stays
                    // and only its number colour is reset.
                    if (this.CurGameMode == BelmeRixModeConfig.BelmeRixModeType.Popodino)
                    {
                        Rigidbody2D rigidbody = curColliderBrick.gameObject.GetComponent<Rigidbody2D>();
                        if (rigidbody != null)
                        {
                            UnityEngine.Object.Destroy(rigidbody);
                        }
                        TrashMan.despawn(curColliderBrick.gameObject);
                    }
                    else
                    {
                        curColliderBrick.ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor, true);
                    }
                }
                MonoSingleton<CNBBrickLauncher>.Instance.ReStartLaunch();
                MonoSingleton<CNBBulletLauncher>.Instance.StartFire();
            }
        }

        /// <summary>
        /// Starts the next level after the level-up result screen. It re-initialises the launchers
        /// and carriage and clears coins and progress, but keeps the score and revival count of the
        /// run. Popodino mode skips the brick launcher Init, as in ResetGameData.
        /// </summary>
        internal void GameContinueAfterLevelUpGrade()
        {
            if (CurGameStatus != BelmeRixStatus.Gaming)
            {
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGameContinueAfterLevelUp);
                CurGameStatus = BelmeRixStatus.Gaming;
                Singleton<EventLogger>.Instance.OnStartGameLevel("cnb_level_" + CurrentGameLevel);
                Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackStartLevel(CNBEventLgger.BelmeRixType.normal);
                Time.timeScale = 1f;
                BelmeRixDataSetting.PreLoadDataStartLevel();
                MonoSingleton<CNBGunCarriage>.Instance.Init();
                if (this.CurGameMode != BelmeRixModeConfig.BelmeRixModeType.Popodino)
                {
                    MonoSingleton<CNBBrickLauncher>.Instance.Init();
                }
                MonoSingleton<CNBBulletLauncher>.Instance.Init();
                MonoSingleton<CNBBulletLauncher>.Instance.StartFire();
                MonoSingleton<BelmeRixCoinCollectionLauncher>.Instance.Init();
                MonoSingleton<BelmeRixToolsLauncher>.Instance.Init();
                MonoSingleton<CNBBrickLauncher>.Instance.StartLaunch();
                this._curLevelCoin = 0;
                this.CurUpGradeProcess = 0f;
                this._curUpGradeProcessBrickCount = 0;
                // Posts the progress notification so the display shows the reset value of zero.
                this.ChangeUpGradeProcess(0, false);
                Singleton<CNBDataMananger>.Instance.Vitality -= PNBEachGameNeedEnergy;
            }
        }

        /// <summary>
        /// Ends play after a hit or another loss. A revival is offered only if needRevival is set,
        /// the run has revivals left and either a video ad is ready or the player has enough
        /// diamonds for the continue cost; then the status becomes Wait and OnGameContinue carries
        /// the revival count. Otherwise the run ends and OnGameOver is posted after a one second
        /// delay.
        /// </summary>
        internal void GameOver(bool needRevival = true, CNBBrick colliderBrick = null)
        {
            if (colliderBrick != null)
            {
                Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "die", null);
            }
            if (needRevival && (this._curRevivalTimes < this.MaxGameRevivalTimes))
            {
                if (GiftVideoAdsHelper.Instance.IsVideoReady("global", null, false) || (Singleton<CNBDataMananger>.Instance.Diamond >= Singleton<CNBDataMananger>.Instance.continueDiamondCost))
                {
                    CurGameStatus = BelmeRixStatus.Wait;
                    MonoSingleton<CNBBrickLauncher>.Instance.StopLaunch();
                    // needAutoStart is false here, so time and colours stay as set for the hit
                    // until GameContinue restores them.
                    GotoGameOverUI(false, colliderBrick);
                    Hashtable param = new Hashtable {
                        { 
                            CNBRevivalTimes,
                            this._curRevivalTimes
                        }
                    };
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGameContinue, param);
                    return;
                }
            }
            CurGameStatus = BelmeRixStatus.GameOver;
            MonoSingleton<CNBGunCarriage>.Instance.LaunchPlaneBoomEffect();
            MonoSingleton<CNBBrickLauncher>.Instance.StopLaunch();
            GotoGameOverUI(true, colliderBrick);
            StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(1f, () => NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGameOver)));
        }

        internal void GamePause()
        {
            CurGameStatus = BelmeRixStatus.Wait;
        }

        internal void GameResume()
        {
            CurGameStatus = BelmeRixStatus.Gaming;
        }

        /// <summary>
        /// Starts a run from the idle state. The status is set to Gaming before ResetGameData so
        /// the gaming music and countdowns start. Analytics and play counters are posted by short
        /// delayed coroutines after the call returns; a call while already Gaming does nothing.
        /// </summary>
        internal void GameStart()
        {
            if (CurGameStatus != BelmeRixStatus.Gaming)
            {
                Singleton<CNBDataMananger>.Instance.HasFirstEnterGame = true;
                HQSound.StopAudio("CNBMainBgAudio");
                CurGameStatus = BelmeRixStatus.Gaming;
                StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(delegate {
                    Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackStartLevel(CNBEventLgger.BelmeRixType.normal);
                }, 0.5f));
                StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(delegate {
                    Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "start", null);
                    Singleton<EventLogger>.Instance.OnStartGameLevel("cnb_level_" + CurrentGameLevel);
                    Singleton<EventLogger>.Instance.LogEvent("play_game_details", "background", Singleton<CNBDataMananger>.Instance.CurrentMapSkinID.ToString(), null);
                    Singleton<EventLogger>.Instance.LogEvent("play_game_details", "cannon", Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID.ToString(), null);
                    Singleton<EventLogger>.Instance.LogEvent("play_game_details", "bullet", Singleton<CNBDataMananger>.Instance.CurrentBulletSkinID.ToString(), null);
                }, 0.6f));
                StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(delegate {
                    Singleton<CNBDataMananger>.Instance.PlayGames++;
                    Singleton<CNBDataMananger>.Instance.CurDayPlayGames++;
                    MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyPlayTimes++;
                }, 0.1f));
                Time.timeScale = 1f;
                this.ResetGameData();
                MonoSingleton<CNBBrickLauncher>.Instance.StartLaunch();
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGameStart);
                MonoSingleton<CNBBulletLauncher>.Instance.StartFire();
                // Each game spends PNBEachGameNeedEnergy worth of vitality.
                Singleton<CNBDataMananger>.Instance.Vitality -= PNBEachGameNeedEnergy;
            }
        }

        /// <summary>
        /// Shows the hit moment. With a colliding brick it remembers it for GameContinue, freezes
        /// time and recolours its number; after the twinkle time it restores time and colours only
        /// when needAutoStart is set. Without a brick, time and the carriage colour are restored at
        /// once.
        /// </summary>
        private void GotoGameOverUI(bool needAutoStart, CNBBrick colliderBrick)
        {
            if (colliderBrick != null)
            {
                this._curColliderBrick = colliderBrick;
                Time.timeScale = 0f;
                colliderBrick.ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageChangeColor, false);
                StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(BelmeRixDataSetting.AfterBrickHitGunCarriageColorTwinkleTime, delegate {
                    if (needAutoStart)
                    {
                        Time.timeScale = 1f;
                        // The brick is a Unity object, so this check also fails if it was
                        // destroyed during the delay.
                        if (colliderBrick != null)
                        {
                            MonoSingleton<CNBGunCarriage>.Instance.ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor, true);
                            colliderBrick.ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor, true);
                        }
                    }
                }));
            }
            else
            {
                Time.timeScale = 1f;
                MonoSingleton<CNBGunCarriage>.Instance.ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor, true);
            }
        }

        /// <summary>
        /// True when playing the highest level reached; replays of earlier levels return false.
        /// </summary>
        public bool IsNewLevel()
        {
            return (this.CurrentGameLevel == MonoSingleton<BelmeRixData>.Instance.GameLevel);
        }

        public void LoadGame()
        {
            AssetUtils.AddViewByPrefab(AssetUtils.GetView("BelmeRixView", null, true), gameObject, -1);
            // Camera shake moves this controller's own RectTransform through
            // OnShakePositionChanged, so the whole game view shakes.
            Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.OnShakePositionChanged = this.OnShakePositionChanged;
            this.CurGameMode = MonoSingleton<BelmeRixSetUp>.Instance.CurGameMode;
            HQSound.PlayMusic("CNBMainBgAudio", MainBgAudioVolume, true);
        }

        /// <summary>
        /// Does nothing unless Gaming, so it runs once per level. Example: stored level 5 and
        /// CurrentGameLevel 5 makes it 6 and adds 10 vitality; CurrentGameLevel 3 leaves both as
        /// they are. The result view opens only after the animation delay and the carriage's move
        /// to the top.
        /// </summary>
        private void LevelUpGrade(float animationTime)
        {
            if (CurGameStatus == BelmeRixStatus.Gaming)
            {
                CurGameStatus = BelmeRixStatus.UpGrade;
                MonoSingleton<BelmeRixData>.Instance.CurLevelPlayGameFailTimes = 0;
                MonoSingleton<CNBBulletLauncher>.Instance.StopFire();
                // The invincible layer keeps the carriage from being hit while firing has stopped
                // and it animates away.
                MonoSingleton<CNBGunCarriage>.Instance.ChangeLayer(CNBGunCarriageInvincibleLayer);
                StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(animationTime, delegate {
                    MonoSingleton<CNBGunCarriage>.Instance.AnimToTop(delegate {
                        WindowManager.CloseView("CNBScoreView");
                        WindowManager.CloseWindow("CNBBossHPView");
                        WindowManager.ShowView("CNBLevelUpResultView", 10);
                    });
                }));
                if (this.IsNewLevel())
                {
                    MonoSingleton<BelmeRixData>.Instance.GameLevel++;
                    Singleton<CNBDataMananger>.Instance.Vitality += 10;
                }
                MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyCompleteLevels++;
                this._curLevelUpTimes++;
                Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "finish", null);
                // The finished level is logged as CurrentGameLevel, the level that was started.
                Singleton<EventLogger>.Instance.OnFinishGameLevel("cnb_level_" + this.CurrentGameLevel);
                Singleton<EventLogger>.Instance.SetUserLevel(MonoSingleton<BelmeRixData>.Instance.GameLevel);
                Singleton<EventLogger>.Instance.calEvent("score", "level", this.CurrentGameLevel.ToString(), (int) CurScore, null);
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnLevelUpGrade);
            }
        }

        /// <summary>
        /// Hooks BinOnDespawnedEvent to each pool bin whose prefab name is a key in
        /// PlaneModeBrickPrefabNames. It must be paired with RemoveEvent; a second call without it
        /// adds the handler again, so each despawn is handled twice.
        /// </summary>
        public void RegisterEvent()
        {
            if (TrashMan.instance != null)
            {
                TrashMan.instance.recycleBinCollection.ForEach(delegate (TrashManRecycleBin bin) {
                    if (BelmeRixDataSetting.PlaneModeBrickPrefabNames.ContainsKey(bin.prefab.name))
                    {
                        bin.onDespawnedEvent += this.BinOnDespawnedEvent;
                    }
                });
            }
        }

        public void RemoveEvent()
        {
            if (TrashMan.instance != null)
            {
                TrashMan.instance.recycleBinCollection.ForEach(delegate (TrashManRecycleBin bin) {
                    if (BelmeRixDataSetting.PlaneModeBrickPrefabNames.ContainsKey(bin.prefab.name))
                    {
                        bin.onDespawnedEvent -= this.BinOnDespawnedEvent;
                    }
                });
            }
        }

        /// <summary>
        /// Returns to the idle state between runs. Status goes to Idle before ClearScene so the
        /// cleared bricks are not counted. Popodino mode re-initialises bricks here, Plane mode
        /// clears timed add-ons and tools instead, and the carriage goes back to x 0 at its
        /// original height.
        /// </summary>
        public void ResetGame()
        {
            if (CurGameStatus != BelmeRixStatus.Gaming)
            {
                HQSound.PlayMusic("CNBMainBgAudio", MainBgAudioVolume, true);
                CurGameStatus = BelmeRixStatus.Idle;
                MonoSingleton<CNBBrickLauncher>.Instance.ClearScene();
                switch (this.CurGameMode)
                {
                    case BelmeRixModeConfig.BelmeRixModeType.Popodino:
                        MonoSingleton<CNBBrickLauncher>.Instance.Init();
                        break;

                    case BelmeRixModeConfig.BelmeRixModeType.Plane:
                        MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.ClearAllAdditionFunctionCountDown();
                        MonoSingleton<BelmeRixToolsLauncher>.Instance.ClearScene();
                        break;
                }
                MonoSingleton<CNBGunCarriage>.Instance.Init();
                MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(0f, MonoSingleton<CNBGunCarriage>.Instance.oPosition.y, false, true, false);
                Time.timeScale = 1f;
                this._curLevelUpTimes = 0;
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnResetGame);
            }
        }

        /// <summary>
        /// Clears per-run data for GameStart. Coins, score, progress and revivals go to zero, while
        /// level-up count is left to ResetGame.
        /// </summary>
        private void ResetGameData()
        {
            BelmeRixDataSetting.PreLoadDataStartLevel();
            if (!this.firstStart)
            {
                MonoSingleton<BelmeRixCoinCollectionLauncher>.Instance.Init();
                MonoSingleton<BelmeRixToolsLauncher>.Instance.Init();
            }
            if (this.CurGameMode != BelmeRixModeConfig.BelmeRixModeType.Popodino)
            {
                MonoSingleton<CNBBrickLauncher>.Instance.Init();
            }
            MonoSingleton<CNBGunCarriage>.Instance.Init();
            MonoSingleton<CNBBulletLauncher>.Instance.Init();
            this._curLevelCoin = 0;
            CurScore = 0f;
            if (!this.firstStart)
            {
                this.AddScore(0f);
            }
            this.CurUpGradeProcess = 0f;
            this._curUpGradeProcessBrickCount = 0;
            if (!this.firstStart)
            {
                this.ChangeUpGradeProcess(0, false);
            }
            this._curRevivalTimes = 0;
            this.firstStart = false;
        }

        /// <summary>
        /// Coins are per level; GameContinueAfterLevelUpGrade and ResetGameData set them back to
        /// zero.
        /// </summary>
        public void AddCoin(int coin)
        {
            this._curLevelCoin += coin;
        }

        public void AddScore(float delta)
        {
            CurScore += delta;
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnGamingScoreChange);
        }

        /// <summary>
        /// Called by the CurGameStatus setter after the field is updated. Idle stops the gaming
        /// music, Gaming starts the add-on countdowns and the music, and any other status such as
        /// Wait, Guide, UpGrade or GameOver stops the countdowns and lowers the music to 0.2.
        /// </summary>
        private void OnCurStatuChange(BelmeRixStatus value)
        {
            switch (value)
            {
                case BelmeRixStatus.Idle:
                    HQSound.StopAudio("CNBGamingAudio");
                    break;

                case BelmeRixStatus.Gaming:
                    MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StartAllAdditionFunctionCountDown();
                    HQSound.PlayMusic("CNBGamingAudio", GamingBgAudioVolume, true);
                    break;

                default:
                    MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StopAllAdditionFunctionCountDown();
                    HQSound.SetSingleAudioVolume("CNBGamingAudio", GamingBgReduceVolume);
                    break;
            }
        }

        private void OnShakePositionChanged(Vector2 position)
        {
            ((RectTransform) transform).anchoredPosition = position;
        }

        /// <summary>
        /// Flashes a graphic between changeColor and white; one loop is two intervals, so with the
        /// defaults 5 loops last 1.8 seconds. SetUpdate(true) and WaitForSecondsRealtime keep it
        /// running while Time.timeScale is 0. After the twinkle time the tween is killed and the
        /// normal colour set.
        /// </summary>
        public IEnumerator TargetColorTwinkle(Graphic target, Color changeColor, float duration = 0.18f, int loop = 5)
        {
            Sequence tweener = DOTween.Sequence().Append(target.DOColor(changeColor, 0f)).AppendInterval(duration).Append(target.DOColor(Color.white, 0f)).AppendInterval(duration).SetLoops(loop).SetUpdate(true).SetAutoKill(true);
            yield return new WaitForSecondsRealtime(BelmeRixDataSetting.AfterBrickHitGunCarriageColorTwinkleTime);
            tweener.Kill(false);
            target.DOColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor, 0f).SetAutoKill(true);
        }

        private void Update()
        {
            // The guide check runs only on level 1, under the guide limit, while Gaming, and in
            // Popodino mode.
            if (((MonoSingleton<BelmeRixData>.Instance.GameLevel == 1) && (MonoSingleton<BelmeRixData>.Instance.GameGuideTimes < BelmeRixDataSetting.GuideLimitTimes)) && ((this.CurGameStatus == BelmeRixStatus.Gaming) && (this.CurGameMode == BelmeRixModeConfig.BelmeRixModeType.Popodino)))
            {
                this.CheckGuide();
            }
            // The level-up waits until the plane is above every ball, then runs once with a two
            // second victory tip; the flag is cleared after LevelUpGrade so it is not repeated.
            if (this._readyToLevelUp && MonoSingleton<CNBBrickLauncher>.Instance.IsPlaneAboveAllBalls())
            {
                MonoSingleton<CNBGunCarriage>.Instance.ChangeLayer(CNBGunCarriageInvincibleLayer);
                int animationTime = 2;
                WindowManager.ShowView("BelmeRixTipView", 10).GetComponent<BelmeRixTipView>().Init("VICTORY", animationTime, false, null);
                this.LevelUpGrade(animationTime);
                this._readyToLevelUp = false;
            }
        }

        /// <summary>
        /// Setting the same value does nothing. OnGameStatusChange gets the old and new status
        /// before the field changes, so handlers reading CurGameStatus still see the old value;
        /// OnCurStatuChange runs after the change.
        /// </summary>
        public BelmeRixStatus CurGameStatus
        {
            get
            {
                return this._curGameStatus;
            }
            set
            {
                if (this._curGameStatus != value)
                {
                    if (this.OnGameStatusChange != null)
                    {
                        this.OnGameStatusChange(this._curGameStatus, value);
                    }
                    this._curGameStatus = value;
                    this.OnCurStatuChange(value);
                }
            }
        }

        /// <summary>
        /// Coins gained in the current level, as counted by AddCoin.
        /// </summary>
        public int CurCoin
        {
            get
            {
                return this._curLevelCoin;
            }
        }

        /// <summary>
        /// A VIP subscriber with daily revivals left gets the VIP per-game count; everyone else
        /// gets the default from BelmeRixDataSetting.
        /// </summary>
        private int MaxGameRevivalTimes
        {
            get
            {
                if (Singleton<CNBSubscribeVIPManager>.Instance.IsSubscribing && (Singleton<CNBSubscribeVIPManager>.Instance.vipDailyRevivalTimes > 0))
                {
                    return Singleton<CNBSubscribeVIPManager>.Instance.vipEachGameRevivalTimes;
                }
                return BelmeRixDataSetting.MaxGameRevivalTimes;
            }
        }

        /// <summary>
        /// Raised by the CurGameStatus setter with the old status first and the new second.
        /// </summary>
        public event Action<BelmeRixStatus, BelmeRixStatus> OnGameStatusChange;
    }
}
