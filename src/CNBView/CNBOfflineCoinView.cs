/*
 * Shows the offline-earnings popup: InitUI must be called with the earned coin amount before the
 * player can act, and it computes the shown and multiplied amounts, prices the diamond option, and
 * wires the three buttons. Each button locks all buttons and ends in AfterClickCollectCoins, which
 * plays the coin effect, closes the window and credits the coins in the close callback.
 * OnCloseWindow lets the caller continue after the coins are credited.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CNBData;
using CNBEventLgger;
using CNBRoot;
using CNBUtil;
using TalreTia;
using FennoTro;

namespace CNBView
{
    public class CNBOfflineCoinView : TalreTiaBase
    {

        [SerializeField]
        Button diamondBtn;
        [SerializeField]
        Button getDouble;
        [SerializeField]
        Button backButton;
        [SerializeField]
        Text offlineCoins;
        [SerializeField]
        GameObject videoIcon;
        [SerializeField]
        Transform coinTarget;
        [SerializeField]
        Transform videoBtnContainer;

        /// <summary>
        /// Invoked after the coins are added and the offline coins are marked collected.
        /// </summary>
        public Action OnCloseWindow;

        /// <summary>
        /// UTC milliseconds when InitUI ran; used to log how long the popup stayed open.
        /// </summary>
        private long _showTime;

        [SerializeField]
        Text diamondNum;
        [SerializeField]
        Text diamondDes;

        /// <summary>
        /// Keeps a second tap from starting another video; it is reset only on the no-ad branch, so
        /// the player can retry there.
        /// </summary>
        private bool hasClickVideo = false;

        [SerializeField]
        Text multiple;
        [SerializeField]
        Text multipleCoins;
        private Vector2 _showBonusMultiple;
        private int _showOriginCoinNum;
        private int _showMultipleCoinNum;

        /// <summary>
        /// Placement name passed to the ad manager for this popup's video.
        /// </summary>
        private string _OfflineVideoShowPlace =
            "OfflineCoinsDouble";

        void Awake()
        {
            OnAwake();
        }

        // Use this for initialization
        void Start()
        {
            OnStart();
        }

        public void InitUI(int coin)
        {
            AdjustMultipleShow(coin);
            _showTime = TimeUtils.GetCurrentUTCMilliSeconds();

            int offlineDiamondNum = CNBDataMananger.Instance.offlineDiamondCost;
            diamondNum.text = offlineDiamondNum.ToString();
            // When diamonds fall short of the cost, the button is greyed with outline and sprite
            // changes and disabled.
            if (CNBDataMananger.Instance.Diamond < offlineDiamondNum)
            {
                diamondNum.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                diamondDes.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                diamondBtn.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "update_btn_not_enough");
                diamondBtn.interactable = false;
            }

            Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "show");

            backButton.onClick.AddListener(() =>
            {
                // Elapsed seconds, e.g. 12345 ms gives "12.3" with the F1 format.
                float timeSecond = (TimeUtils.GetCurrentUTCMilliSeconds() - _showTime) / 1000f;

                Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "collect");
                Singleton<EventLogger>.Instance.LogEvent("offline_dialog_duration", "duration", timeSecond.ToString("F1"));

                HasClickBtn();
                AfterClickCollectCoins(_showOriginCoinNum);
            });

            diamondBtn.onClick.AddListener(() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "diamond_double");
                // The balance is checked again on the tap; the diamond path pays three times the
                // raw coin argument, not the adjusted amount.
                if (CNBDataMananger.Instance.Diamond >= offlineDiamondNum)
                {
                    HasClickBtn();
                    CNBDataMananger.Instance.Diamond -= offlineDiamondNum;
                    AfterClickCollectCoins(coin * 3);
                }
            });

            getDouble.onClick.AddListener(() => { 
                // Passes the multiplied amount that AdjustMultipleShow computed.
                OnGetDoubleClick(_showMultipleCoinNum); 
            });

            offlineCoins.text = "+ " + CNBDataMananger.Instance.NumberFormat(_showOriginCoinNum);

            var btnFlashAnimationPre = AssetUtils.GetView("Animation/BtnFlashAnimation");
            RectTransform rt = Instantiate(btnFlashAnimationPre, videoBtnContainer).GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(0.5f, 0.5f);
            rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(620f, 160f);

            multiple.text = "x" + _showBonusMultiple.x;
            multipleCoins.text = CNBDataMananger.Instance.NumberFormat(_showMultipleCoinNum);

            // The video icon on the double button follows a global switch, not video availability.
            videoIcon.SetActive(Singleton<CNBGlobalFunctionSwitchManager>.Instance.ShowVideoIconSwitcher);
        }

        //getdouble按钮
        //show video: launched when get double button is clicked
        //视频播放权重：原生 ＞ 无广告

        void OnGetDoubleClick(int coin)
        {
            // Returns early on repeat taps until this flag is cleared.
            if (hasClickVideo)
            {
                return;
            }
            hasClickVideo = true;

            Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "video_double");

            if (Singleton<CNBADShowManager>.Instance.IsVideoReady())
            {
                Singleton<CNBADShowManager>.Instance.ShowVideo(_OfflineVideoShowPlace, (reward, hasShowVideo) =>
                {
                    if (hasShowVideo)
                    {
                        Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "video_double_showed");
                    }

                    // Locks every button before coins are collected so no second reward path can
                    // start.
                    HasClickBtn();
                    if(reward)
                    {
                        AfterClickCollectCoins(coin);
                    }
                    else
                    {
                        AfterClickCollectCoins(coin);
                    }
                });
            }
            else if(!Singleton<CNBGlobalFunctionSwitchManager>.Instance.OfflineNoAdsSwitcher)
            {
                // With no video and the offline no-ads switch off, the multiplied amount is
                // collected without a video.
                AfterClickCollectCoins(coin);
            }
            else
            {
                //无广告需检查网络
                GameObject go = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                // With no video and the switch on, the loading view reports it, nothing is
                // collected, and the buttons stay usable.
                go.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                hasClickVideo = false;
            }
        }

        void HasClickBtn()
        {
            backButton.interactable = false;
            diamondBtn.interactable = false;
            getDouble.interactable = false;
        }

        /// <summary>
        /// Plays the coin burst toward coinTarget, waits 0.5 s, sets AfterCloseAnim and calls
        /// Close(); the coins are credited inside that callback, so they arrive only as the window
        /// closes.
        /// </summary>
        void AfterClickCollectCoins(int coin)
        {
            CNBCoinAnimationUtil.BlastParticleEffect(coinTarget, () =>
            {
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () =>
                {
                    AfterCloseAnim = () =>
                    {
                        CNBDataMananger.Instance.Coin += coin;
                        // Marks the offline earnings collected after the coin total is raised.
                        MonoSingleton<CNBOfflineDataManager>.Instance.CollectOfflineCoins();
                        Singleton<EventLogger>.Instance.OnGameBonus(coin, GameBonus.FlowType.OfflineMoney);

                        if (OnCloseWindow != null)
                        {
                            OnCloseWindow();
                        }
                    };

                    Close();
                }));
            });
        }

        protected override void DestroyAction()
        {
            // Removal goes through the top window by name.
            Singleton<CNBTopWindow>.Instance.CloseView("CNBOfflineCoinView");
        }

        /// <summary>
        /// Same pattern as the result screen: e.g. an adjusted base of 200 with a shown multiple of
        /// 2 gives 400 on the video button and "x2" on the label.
        /// </summary>
        private void AdjustMultipleShow(int coin)
        {
            Vector2 reward = MonoSingleton<CNBOfflineDataManager>.Instance.GetOfflineRewardMultiple();
            _showOriginCoinNum = CNBMultipleShowManager.Instance.AdjustMultipleRewardShow(
                    coin, reward.x);
            int mulShow = CNBMultipleShowManager.Instance.GetMultipleShow(reward.x);
            _showMultipleCoinNum = _showOriginCoinNum * mulShow;
            _showBonusMultiple = new Vector2(mulShow, reward.y);
        }

    }
}
