/*
 * Runs the screen shown after a failed level. Start logs the failure, counts it and fills in the
 * scores, the level and the coin reward. It then fades the panel in with the reward buttons
 * disabled until the fade ends, grows the upgrade progress bar and wires the bottom buttons to
 * map, upgrade and replay. The coin reward is taken once, either at the base amount or multiplied
 * after a rewarded video. Both paths add coins after a particle burst and a one-second delay, then
 * swap the reward buttons for the bottom buttons. Destroying the view sends a fail-level tracking
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BelmeRix;
using CNBUtil;
using DG.Tweening;
using CNBData;
using CNBRoot;
using TalreTia;
using PNBRank;
using GiftClient;
using GiftUnityNetwork;
using FennoTro;

namespace CNBView
{
    public class CNBResultView : MonoBehaviour
    {
        #region UI Setting
        [SerializeField]
        Button normalBtn;

        [SerializeField]
        Button doubleBtn;

        [SerializeField]
        Text curScore;

        [SerializeField]
        Text bestScore;

        [SerializeField]
        GameObject bonusContainer;

        [SerializeField]
        GameObject bossIcon;

        [SerializeField]
        Text curLevel;

        [SerializeField]
        RectTransform process;

        [SerializeField]
        GameObject _rewardBtns;

        [SerializeField]
        GameObject _bottomObj;

        [SerializeField]
        GameObject _tipTextObj;

        /// <summary>
        /// Base and multiplied coin rewards and the shown multiple, all set by AdjustMultipleShow
        /// before the buttons are wired.
        /// </summary>
        int _showOriginCoinNum;
        int _showMultipleCoinNum;
        Vector2 _showBonusMultiple;

        [SerializeField]
        Text baseCoins;
        [SerializeField]
        Text multiple;
        [SerializeField]
        Text multipleCoins;

        [SerializeField]
        Transform videoBtnContainer;
        #endregion

        void Start()
        {
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "level", BelmeRixController.Instance.CurrentGameLevel.ToString());
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "progress", ((int)(BelmeRixController.Instance.CurUpGradeProcess * 100f)).ToString());

            Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "show");
            Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "fail");
            Singleton<EventLogger>.Instance.OnFailGameLevel("cnb_level_" + BelmeRixController.Instance.CurrentGameLevel);
            Singleton<EventLogger>.Instance.calEvent("score", "level", BelmeRixController.Instance.CurrentGameLevel.ToString(), (int)BelmeRixController.Instance.CurScore);

            // Counted before RefreshUI, once each time this view starts.
            BelmeRixData.Instance.CurLevelPlayGameFailTimes++;
            RefreshUI();

            normalBtn.onClick.AddListener(() =>
            {
                AfterClickGetCoins(_showOriginCoinNum, normalBtn.transform);
            });

            doubleBtn.onClick.AddListener(()=>
            {
                DoubleButtonClicked();
            });

            normalBtn.interactable = false;
            doubleBtn.interactable = false;
            // From() fades the group in from alpha 0 over one second. The buttons stay disabled
            // until then, so a reward cannot be taken mid-fade.
            GetComponent<CanvasGroup>().DOFade(0, 1).From().OnComplete(()=>
            {
                normalBtn.interactable = true;
                doubleBtn.interactable = true;
            });

            float per = BelmeRixController.Instance.CurUpGradeProcess;
            // The bar width is 744 times the progress, capped at 1: a progress of 0.4 gives 297.6
            // by 36, grown over one second.
            process.DOSizeDelta(new Vector2(744 * (per >= 1 ? 1 : per), 36), 1);
            SetBottomBtns();
        }

        void RefreshUI()
        {
            //处理分数
            int showScore = Convert.ToInt32(BelmeRixController.Instance.CurScore);
            curScore.text = showScore.ToString();
            
            
            // The rank score is sent only when it beats the stored rank score. Both callbacks are
            // empty, so the outcome is not used here.
            if(showScore > PNBRankManager.Instance.curRankScore)
            {
                PNBRankManager.Instance.UpdateUserScore
                (
                    showScore,
                    (EventUpdateScoreAPIOutput onSuccess)=> {  },
                    (NetworkError onFail) => { }
                );
            }
            // Every result adds to the daily total, whether or not it is a record.
            CNBDailyFunctionDataManager.Instance.DailyScore += showScore;

            //历史最高分数
            if (showScore > BelmeRixData.Instance.BestScore)
            {
                // A new best is saved at once, and the label then shows the record text and hides
                // its first child.
                BelmeRixData.Instance.BestScore = showScore;
                bestScore.text = "New Record!";
                bestScore.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                bestScore.text = BelmeRixData.Instance.BestScore.ToString();
            }

            if(BelmeRixController.Instance.CanShowGameResultBonus())
            {
                bonusContainer.SetActive(true);
            }
            else
            {
                bonusContainer.SetActive(false);
            }

            curLevel.text = BelmeRixController.Instance.CurrentGameLevel.ToString();

            // The boss icon shows on every fifth level: level 10 shows it, level 12 does not.
            bossIcon.SetActive(BelmeRixController.Instance.CurrentGameLevel % 5 == 0);

            AdjustMultipleShow();

            // A flash animation is added under the video button, centred on it at 620 by 160.
            var newOne = GameObject.Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation", null, true),videoBtnContainer);
            var rt = newOne.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(0.5f, 0.5f);
            rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(620, 160);

            // With a base reward under one coin there is nothing to take, so the bottom buttons
            // show straight away.
            if(_showOriginCoinNum < 1)
            {
                HideBtnsAndTip();
            }
        }

        /// <summary>
        /// 调整多倍显示
        /// </summary>
        void AdjustMultipleShow()
        {
            // The setting's x is the multiple ratio handed to the multiple manager, and its y is
            // kept as the second part of the shown multiple. The multiplied reward is the adjusted
            // base times the shown multiple: 120 coins at x3 give 360.
            var currentMultipleRatioForGameResult = BelmeRixDataSetting.GetGameResultRewardMultipleByPercent(false);
            _showOriginCoinNum = CNBMultipleShowManager.Instance.AdjustMultipleRewardShow(BelmeRixController.Instance.CurCoin, currentMultipleRatioForGameResult.x);
            int showMultipleBase = CNBMultipleShowManager.Instance.GetMultipleShow(currentMultipleRatioForGameResult.x);
            _showMultipleCoinNum = _showOriginCoinNum * showMultipleBase;
            _showBonusMultiple = new Vector2(showMultipleBase, currentMultipleRatioForGameResult.y);


            baseCoins.text = CNBDataMananger.Instance.NumberFormat(_showOriginCoinNum);
            multiple.text = "x" + _showBonusMultiple.x.ToString();
            multipleCoins.text = CNBDataMananger.Instance.NumberFormat(_showMultipleCoinNum);
        }

        void AfterClickRestart()
        {
            CNBADShowManager.Instance.CheckResultAd(() =>
            {
                // Each game costs energy. When vitality is short, the energy store opens above the
                // result view at sorting order 24 and nothing restarts.
                if (Singleton<CNBDataMananger>.Instance.Vitality < BelmeRixController.PNBEachGameNeedEnergy)
                {
                    var energyStoreView = Singleton<CNBTopWindow>.Instance.ShowView("PNBEnergyStoreView");
                    energyStoreView.GetComponent<Canvas>().overrideSorting = true;
                    energyStoreView.GetComponent<Canvas>().sortingOrder = 24;
                    return;
                }

                // The game is reset before the transition. Under the mask, the result view and
                // window 6 close, then the game starts and the score view opens.
                BelmeRixController.Instance.ResetGame();        
                CNBRoot.CNBTransitionMask.Instance.PlayOnce(() =>
                {
                    WindowManager.CloseView("BelmeRixResultView");
                    WindowManagerV2.CloseView(6);
                    BelmeRixController.Instance.GameStart();
                    WindowManager.ShowView("CNBScoreView", 10);
                });
            });         
        }

       

        void SetBottomBtns()
        {
            var bottoms = _bottomObj.GetComponent<PNBResultBottom>();

            // Going to the map also passes the ad check, resets the game under the transition mask
            // and closes this view. The map's level button then starts a new game the same way
            // replay does.
            bottoms.OnGoToMap = () =>
            {
                CNBADShowManager.Instance.CheckResultAd(() =>
                {
                    CNBRoot.CNBTransitionMask.Instance.PlayOnce(() =>
                    {
                        BelmeRixController.Instance.ResetGame();

                        var mapView = Singleton<CNBNormalWindow>.Instance.ShowView("Map/PNBMapView").GetComponent<PNBViewMap.PNBMapView>();
                        mapView.OnClickLevelBtn = () =>
                        {
                            WindowManagerV2.CloseView(6);
                            BelmeRixController.Instance.GameStart();
                            WindowManager.ShowView("CNBScoreView", 10);                           
                        };
                        mapView.InitMap();
                        mapView.OnClickBackBtn = PNBViewMap.PNBMapView.OnBackToMain;
                        WindowManager.CloseView("BelmeRixResultView");
                    });
                });
            };

            bottoms.OnGoToUpgrade = () =>
            {
                CNBRoot.CNBTransitionMask.Instance.PlayOnce(() =>
                {
                    // The result view is only deactivated, and the current cannon is remembered.
                    // When the upgrade view closes, the result view comes back, and if the chosen
                    // cannon is not unlocked the remembered one is restored.
                    gameObject.SetActive(false);
                    int curCannonId = Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID;
                    var upgradeView = Singleton<CNBNormalWindow>.Instance.ShowView("HomeView/CNBPlaneUpgradeView");
                    upgradeView.GetComponent<DALTALINHomePlaneUpgradeView>().OnCloseViewInGame = () =>
                    {
                        gameObject.SetActive(true);
                        if (!Singleton<CNBSkinManager>.Instance.GetCannonUnlockId().Contains(Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID))
                        {
                            Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID = curCannonId;
                        }
                    };
                    upgradeView.GetComponent<DALTALINHomePlaneUpgradeView>().StartFire();
                });
            };

            bottoms.OnGoToPlay = AfterClickRestart;
        }

        void AfterClickGetCoins(int coin,Transform tran)
        {
            // The mask blocks input until the coins are added. The delay runs as a coroutine on
            // this component, so it continues only while this object stays active.
            CNBMaskUtil.ShowMask();
            CNBCoinAnimationUtil.BlastParticleEffect(tran, () =>
            {
                StartCoroutine(CNBCoroutineUtil.DelayAction(1, () =>
                {
                    Singleton<CNBDataMananger>.Instance.Coin += coin;
                    Singleton<EventLogger>.Instance.OnGameBonus(coin, 3, 0);
                    HideBtnsAndTip();
                    CNBMaskUtil.CloseMask();
                }));
            }, AnimationType.coin);
        }

        void DoubleButtonClicked()
        {
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "action", "action");
            Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "video_double");

            CNBMaskUtil.ShowMask();

            // With a ready video, the doubled coins are granted only when the video reports a
            // reward; otherwise the mask is simply closed.
            if (CNBADShowManager.Instance.IsVideoReady())
            {
                CNBADShowManager.Instance.ShowVideo("ResultDoubleCoins", (reward, hasShowVideo) =>
                {
                    if (hasShowVideo)
                    {
                        Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "video_double_showed");
                    }
                    if (reward)
                    {
                        AfterClickGetCoins(_showMultipleCoinNum, doubleBtn.transform);
                    }
                    else
                    {
                        CNBMaskUtil.CloseMask();
                    }
                });
            }
            else
            {
                // Without a video, the switch decides: when it is off, the doubled coins are
                // granted anyway; when it is on, the no-video notice shows and nothing is granted.
                if (!CNBGlobalFunctionSwitchManager.Instance.BonusNoAdsSwitcher)
                {
                    AfterClickGetCoins(_showMultipleCoinNum, doubleBtn.transform);
                }
                else
                {
                    var internetLoadingView = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                    internetLoadingView.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                    CNBMaskUtil.CloseMask();
                }
            }
        }

        void TrackXiCustomGameOverEvent()
        {
            int in_game_coins = BelmeRixController.Instance.CurCoin;
            int in_game_diamonds = BelmeRixController.Instance.CurDiamond;

            // Progress is reported as a truncated percentage: 0.734 becomes 73.
            CNBEventLgger.CNBGainCollectionModel data = new CNBEventLgger.CNBGainCollectionModel()
            {
                in_game_coins = in_game_coins.ToString(),
                in_game_diamonds = in_game_diamonds.ToString(),
                after_game_coins = ((int)afterGameCollections.x).ToString(),
                after_game_diamonds = ((int)afterGameCollections.y).ToString(),
                progress = ((int)(BelmeRixController.Instance.CurUpGradeProcess * 100)).ToString()
            };
            Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackFailLevel
                     (CNBEventLgger.BelmeRixType.normal, data);
        }

        Vector2 afterGameCollections = Vector2.zero;
        /// <summary>
        /// Tracking from OnDestroy sends the fail-level event once for each result view instance.
        /// </summary>
        void OnDestroy()
        {
            TrackXiCustomGameOverEvent();
        }

        /// <summary>
        /// Replaces the reward area with the bottom navigation, either after a reward is taken or
        /// when there is none.
        /// </summary>
        void HideBtnsAndTip()
        {
            _tipTextObj.SetActive(false);
            _rewardBtns.SetActive(false);
            _bottomObj.SetActive(true);
        }
    }
}
