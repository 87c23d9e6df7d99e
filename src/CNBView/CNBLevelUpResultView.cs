/*
 * Shows the level-complete result screen: it fills in score, best score, level and a coin reward
 * from the game controller, lets the player collect the coins plainly or multiplied after a
 * rewarded video, and then offers map, upgrade or next level. Awake checks remote config to decide
 * whether a rate-us prompt applies and disables every button. Start builds the UI through
 * RefreshUI and wires the buttons, but re-enables them and reveals the prompt only when the
 * one-second open fade completes. Reward amounts are computed once in AdjustMultipleShow and kept
 * in fields that the click handlers read later. Collecting coins swaps the reward buttons for the
 * bottom bar, whose callbacks lead to the map, the upgrade view or the next level.
 */
using DG.Tweening;
using FyberPlugin;
using GiftClient;
using GiftUnityNetwork;
using PNBRank;
using System;
using CNBData;
using CNBEventLgger;
using BelmeRix;
using CNBRoot;
using CNBUtil;
using TalreTia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PNBViewMap;
using FennoTro;

namespace CNBView
{
    public class CNBLevelUpResultView : MonoBehaviour
    {
        [SerializeField]
        Button normalBtn;
        [SerializeField]
        Button doubleBtn;
        [SerializeField]
        Text curScore;
        [SerializeField]
        Text bestScore;
        [SerializeField]
        Image mask;
        [SerializeField]
        GameObject bonusContainer;
        [SerializeField]
        GameObject RateUs;
        [SerializeField]
        Text curLevel;

        [SerializeField]
        Text baseCoins;
        [SerializeField]
        Text multiple;
        [SerializeField]
        Text multipleCoins;
        [SerializeField]
        Transform videoBtnContainer;
        [SerializeField]
        GameObject _rewardBtns;
        /// <summary>
        /// Base coin amount shown and paid by the normal button; set once in AdjustMultipleShow.
        /// </summary>
        private int _showOriginCoinNum;
        /// <summary>
        /// Base amount times the shown multiple; paid by the double button after a video, or
        /// directly when ads are bypassed.
        /// </summary>
        private int _showMultipleCoinNum;
        /// <summary>
        /// x holds the displayed multiple and y keeps the second component of the reward vector
        /// from the data setting.
        /// </summary>
        private Vector2 _showBonusMultiple;
        [SerializeField]
        GameObject _bottomObj;
        [SerializeField]
        GameObject _tipTextObj;

        [Header("CoinAnim")]
        [SerializeField]
        Transform coinContainer;
        /// <summary>
        /// Read only by TrackXiCustomLevelUpEvent; this class starts it at zero and never assigns
        /// it, so its after_game fields report "0".
        /// </summary>
        private Vector2 _afterGameCollections = Vector2.zero;

        [Header("Rate Us")]
        [SerializeField]
        Text RateUsReward;
        [SerializeField]
        GameObject RateUsActionBtn;
        /// <summary>
        /// Set in Awake only when the like_bonus config is enabled and the current game level
        /// equals its required level.
        /// </summary>
        private bool canShowRateUs;
        /// <summary>
        /// Becomes true once the player taps the rate action; OnApplicationFocus and
        /// AfterClickContinue both check it.
        /// </summary>
        private bool _startRating = false;
        /// <summary>
        /// Guards the rate reward so it is scheduled at most once, even if focus returns many
        /// times.
        /// </summary>
        private bool _hasRateUs = false;
        private int _rateUsRewardValue;
        /// <summary>
        /// Keeps the rate-us cancel event to a single log per view instance.
        /// </summary>
        private bool _hasLogRateUsCancel = false;

        private void Awake()
        {
            RateUs.SetActive(false);
            mask.gameObject.SetActive(false);

            // With no remote config, or a disabled or non-matching like_bonus, the rate prompt
            // stays hidden and canShowRateUs stays false.
            var cfg = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if (cfg != null)
            {
                var rateCfg = cfg.bonus_config.like_bonus;
                if (rateCfg != null
                    && rateCfg.enable == true
                    && MonoSingleton<BelmeRixData>.Instance.GameLevel == rateCfg.effect_requirement.level)
                {
                    mask.gameObject.SetActive(true);
                    // Clear until the open fade ends, when it fades in to 0.8.
                    mask.color = new Color(mask.color.r, mask.color.g, mask.color.b, 0f);

                    canShowRateUs = true;
                    _rateUsRewardValue = rateCfg.reward;
                    RateUsReward.text = _rateUsRewardValue.ToString();

                    // The tap opens the store listing for this app's own package id and disables
                    // the button, so the reward path can only be started once.
                    RateUsActionBtn.GetComponent<Button>().onClick.AddListener(() => {
                        _startRating = true;
                        Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us", "action", "rate");
                        string appID = Application.identifier;
                        OpenAppStore(appID);
                        RateUsActionBtn.GetComponent<Button>().interactable = false;
                    });

                    // Hides the dimming mask once the prompt's dismiss animation finishes.
                    RateUs.GetComponent<TalreTiaBase>().AfterDismissAnim = () => {
                        mask.gameObject.SetActive(false);
                    };
                }
            }

            // All three buttons start disabled; the open fade's OnComplete in Start turns them
            // back on, so nothing can be tapped mid-animation.
            normalBtn.interactable = false;
            doubleBtn.interactable = false;
            RateUsActionBtn.GetComponent<Button>().interactable = false;
        }

        public void OpenAppStore(string appID)
        {
            Application.OpenURL("market://details?id=" + appID);
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            // Regaining focus after the rate tap is taken as the player returning from the store;
            // the reward is granted then, with no check of what happened there.
            if (_startRating && hasFocus && !_hasRateUs)
            {
                _hasRateUs = true;
                Invoke("CollectRateUsReward", 0.5f);
            }
        }

        void CollectRateUsReward()
        {
            // Plays the coin burst from coinContainer, waits 0.5 s, then closes the prompt and
            // adds the configured reward to the stored coin total.
            CNBCoinAnimationUtil.BlastParticleEffect(coinContainer, () =>
            {
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () =>
                {
                    MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                    RateUs.GetComponent<TalreTiaBase>().Dismiss();
                    MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                    Singleton<CNBDataMananger>.Instance.Coin += _rateUsRewardValue;
                }));
            });
        }

        void Start()
        {
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up", "action", "show");
            RefreshUI();
            //初始化各个buton
            normalBtn.onClick.AddListener(() => { AfterClickGetCoins(_showOriginCoinNum, normalBtn.transform); });
            doubleBtn.onClick.AddListener(DoubleButtonClicked);
            
            //ViewOpenAnim
            GetComponent<CanvasGroup>().DOFade(0, 1).From().OnComplete(() =>
            {
                normalBtn.interactable = true;
                doubleBtn.interactable = true;
                RateUsActionBtn.GetComponent<Button>().interactable = true;

                // 显示RateUs
                if (canShowRateUs && !RateUs.activeSelf)
                {
                        mask.gameObject.SetActive(true);
                        // SetUpdate(true) makes the mask fade run regardless of Time.timeScale.
                        mask.DOFade(0.8f, 0.34f).SetUpdate(true);
                        RateUs.SetActive(true);
                }
            });
            SetBottomBtns();
        }
        private void RefreshUI()
        {
            // The controller's score is converted to int; this value drives the leaderboard, the
            // best score and the label.
            int scoreNum = Convert.ToInt32(MonoSingleton<BelmeRixController>.Instance.CurScore);
            curScore.text = scoreNum.ToString();

            //排行榜部分分数更新
            if (scoreNum > MonoSingleton<PNBRankManager>.Instance.curRankScore)
            {
                // The leaderboard is updated only when this score beats the stored rank score;
                // success and failure callbacks do nothing.
                MonoSingleton<PNBRankManager>.Instance.UpdateUserScore(scoreNum
                    , (EventUpdateScoreAPIOutput onSuccess) => { }
                    , (NetworkError onFail) => { });
            }
            //最高分更新
            if (scoreNum > MonoSingleton<BelmeRixData>.Instance.BestScore)
            {
                MonoSingleton<BelmeRixData>.Instance.BestScore = scoreNum;
                bestScore.text = "New Record!";
                // On a new record the first child of the best-score label is hidden while the text
                // reads "New Record!".
                bestScore.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                bestScore.text = MonoSingleton<BelmeRixData>.Instance.BestScore.ToString();
            }

            //免费奖励更新
            if (MonoSingleton<BelmeRixController>.Instance.CanShowGameResultBonus())
            {
                bonusContainer.SetActive(true);
            }
            else
            {
                bonusContainer.SetActive(false);
            }

            //当前等级更新
            curLevel.text =
                MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel.ToString();

            AdjustMultipleShow();

            // Adds a flash effect over the video button, centered and sized 620 by 160 in the
            // container.
            var btnFlashAnimationPre = AssetUtils.GetView("Animation/BtnFlashAnimation");
            RectTransform rt = Instantiate(btnFlashAnimationPre, videoBtnContainer).GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(0.5f, 0.5f);
            rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(620f, 160f);

            // With a base reward below 1 there is nothing to collect, so the reward buttons are
            // skipped and the bottom bar shows at once.
            if (_showOriginCoinNum < 1)
            {
                HideBtnsAndTip();
            }
        }

        /// <summary>
        /// Derives the displayed amounts from the in-game coins and the result multiple; e.g. an
        /// adjusted base of 50 with a shown multiple of 3 gives 150 on the double button and "x3"
        /// as its label.
        /// </summary>
        private void AdjustMultipleShow()
        {
            Vector2 reward =
                BelmeRixDataSetting.GetGameResultRewardMultipleByPercent(true);
            _showOriginCoinNum = CNBMultipleShowManager.Instance.AdjustMultipleRewardShow(
                    MonoSingleton<BelmeRixController>.Instance.CurCoin, reward.x);
            int mulShow = CNBMultipleShowManager.Instance.GetMultipleShow(reward.x);
            _showMultipleCoinNum = _showOriginCoinNum * mulShow;
            _showBonusMultiple = new Vector2(mulShow, reward.y);

            baseCoins.text = CNBDataMananger.Instance.NumberFormat(_showOriginCoinNum, false);
            multiple.text = "x" + _showBonusMultiple.x;
            multipleCoins.text = CNBDataMananger.Instance.NumberFormat(_showMultipleCoinNum, false);
        }

        void AfterClickContinue()
        {
            // Logs continue, logs rate-us cancel at most once when a rating was started, records
            // the end-level event, then lets the ad manager run a result ad before the transition
            // into ContinueGame.
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up", "action", "continue");
            if (_startRating && !_hasLogRateUsCancel)
            {
                _hasLogRateUsCancel = true;
                Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us", "action", "cancel");
            }

            TrackXiCustomLevelUpEvent();
            Singleton<CNBADShowManager>.Instance.CheckResultAd(() => { MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(ContinueGame); });
        }

        void SetBottomBtns()
        {
            // Hooks the bottom bar's three actions: back to map, open upgrade, and play the next
            // level.
            PNBResultBottom _bottom = _bottomObj.GetComponent<PNBResultBottom>();
            _bottom.OnGoToMap = AfterClickContinue;
            _bottom.OnGoToUpgrade = () =>
            {
                MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    // This view is hidden, not closed, while the upgrade view is open, and
                    // reactivated from its close callback.
                    gameObject.SetActive(false);
                    int curCannonId = CNBDataMananger.Instance.CurrentCannonSkinID;
                    GameObject upgradeView = Singleton<CNBNormalWindow>.Instance.ShowView("HomeView/CNBPlaneUpgradeView");
                    upgradeView.GetComponent<DALTALINHomePlaneUpgradeView>().OnCloseViewInGame = () =>
                    {
                        gameObject.SetActive(true);
                        // If the player left a cannon skin selected that is not in the unlocked
                        // list, the selection goes back to the skin saved before opening.
                        if (!Singleton<CNBSkinManager>.Instance.GetCannonUnlockId().Contains(CNBDataMananger.Instance.CurrentCannonSkinID))
                        {
                            CNBDataMananger.Instance.CurrentCannonSkinID = curCannonId;
                        }
                    };
                    upgradeView.GetComponent<DALTALINHomePlaneUpgradeView>().StartFire();
                });
            };
            _bottom.OnGoToPlay = () =>
            {
                // Not enough vitality for a game opens the energy store instead, drawn with
                // sorting order 24 above the current windows.
                if (CNBDataMananger.Instance.Vitality < BelmeRixController.PNBEachGameNeedEnergy)
                {
                    GameObject energyStoreView = Singleton<CNBTopWindow>.Instance.ShowView("PNBEnergyStoreView");
                    energyStoreView.GetComponent<Canvas>().overrideSorting = true;
                    energyStoreView.GetComponent<Canvas>().sortingOrder = 24;
                }
                else
                {
                    MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                    {
                        MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(0, MonoSingleton<CNBGunCarriage>.Instance.oPosition.y, true, true);
                        // The level counter goes up before RealGame hands control back to the
                        // controller.
                        MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel += 1;
                        RealGame();
                        WindowManager.ShowView("CNBScoreView", 10);
                    });
                }
            };
        }

        /// <summary>
        /// Shared by both reward buttons: it blocks input with the mask, plays the coin burst from
        /// the tapped button, and after a one-second delay adds the coins, logs the bonus and swaps
        /// in the bottom bar so the reward cannot be taken twice.
        /// </summary>
        private void AfterClickGetCoins(int coin, Transform tran)
        {
            CNBMaskUtil.ShowMask();
            CNBCoinAnimationUtil.BlastParticleEffect(tran, () =>
            {
                StartCoroutine(CNBCoroutineUtil.DelayAction(1.0f, () =>
                {
                    MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                    Singleton<CNBDataMananger>.Instance.Coin += coin;
                    Singleton<EventLogger>.Instance.OnGameBonus(coin, GameBonus.FlowType.LevelUpPage);
                    HideBtnsAndTip();
                    CNBMaskUtil.CloseMask();
                }));
            });
        }


        // 双倍领取按钮被点击
        void DoubleButtonClicked()
        {
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "action", "action");
            Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "video_double");

            // The mask blocks taps while the video or fallback runs; every branch below either
            // closes it or leaves it to AfterClickGetCoins.
            CNBMaskUtil.ShowMask();

            // With a video ready, the multiplied coins are paid only if the callback reports
            // reward; otherwise the mask is simply lifted.
            if (Singleton<CNBADShowManager>.Instance.IsVideoReady())
            {
                Singleton<CNBADShowManager>.Instance.ShowVideo("ResultDoubleCoins", (reward, hasShowVideo) =>
                {
                    if(hasShowVideo)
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
            else if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.BonusNoAdsSwitcher)
            {
                AfterClickGetCoins(_showMultipleCoinNum, doubleBtn.transform);
            }
            else
            {
                //无广告需检查网络
                GameObject go = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                // With no video and the no-ads switch on, the internet loading view explains the
                // missing video and nothing is paid.
                go.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                CNBMaskUtil.CloseMask();
            }
        }

        private void TrackXiCustomLevelUpEvent()
        {
            // 组装埋点数据。
            int in_game_coins = MonoSingleton<BelmeRixController>.Instance.CurCoin;
            int in_game_diamonds = MonoSingleton<BelmeRixController>.Instance.CurDiamond;

            // All values are sent as strings; progress is fixed at "100" because this view only
            // appears after a completed level.
            CNBGainCollectionModel model = new CNBGainCollectionModel
            {
                in_game_coins = in_game_coins.ToString(),
                in_game_diamonds = in_game_diamonds.ToString(),
                after_game_coins = ((int)_afterGameCollections.x).ToString(),
                after_game_diamonds = ((int)_afterGameCollections.y).ToString(),
                progress = 100.ToString(),
            };

            // TrackEndLevel。
            CNBXiCustionTrackHelper.Instance.TrackEndLevel(BelmeRixType.normal, model);
        }

        private void ContinueGame()
        {
            // Fades the dimming mask out independent of timeScale, resets the board and gun
            // carriage, and reopens the score view before the map appears.
            mask.DOFade(0, 0.34f).SetUpdate(true);
            CNBBrickLauncher.Instance.ClearScene();
            CNBGunCarriage.Instance.Init();
            MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(0, MonoSingleton<CNBGunCarriage>.Instance.oPosition.y, true, true);
            WindowManager.ShowView("CNBScoreView", 10);

            //还是选关
            var instance = Singleton<CNBNormalWindow>.Instance.ShowView("Map/PNBMapView");
            var map = instance.GetComponent<PNBMapView>();
            // Choosing a level on the map runs RealGame, which closes this result view and resumes
            // the controller.
            map.OnClickLevelBtn = RealGame;
            map.InitMap(MonoSingleton<BelmeRixController>.Instance.IsNewLevel());
            map.OnClickBackBtn = PNBMapView.OnBackToMain;
        }

        private void RealGame()
        {
            WindowManager.CloseView("CNBLevelUpResultView");
            // Closing comes first so the result view is gone before the controller continues the
            // game.
            MonoSingleton<BelmeRixController>.Instance.GameContinueAfterLevelUpGrade();
        }

        private void HideBtnsAndTip()
        {
            // Hides the tip and reward buttons and shows the bottom bar; used after collecting and
            // when there is no reward.
            _tipTextObj.SetActive(false);
            _rewardBtns.SetActive(false);
            _bottomObj.SetActive(true);
        }

    }
}
