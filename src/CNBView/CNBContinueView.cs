using BelmeRix;
using CNBData;
using CNBRoot;
using FennoTro;
using TalreTia;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    /// <summary>
    /// Revive offer of a lost round: a video or the continue diamonds play on, closing ends the round.
    /// </summary>
    public class CNBContinueView : TalreTiaBase
    {
        [SerializeField]
        Button videoBtn;
        [SerializeField]
        Button diamondBtn;
        [SerializeField]
        Button closeBtn;
        [SerializeField]
        Text diamondNum;
        [SerializeField]
        Text revivalTimes;

        void Awake()
        {
            OnAwake();
        }

        void Start()
        {
            OnStart();
        }

        public void InitUI(int curRevivalTimes)
        {
            int cost = CNBDataMananger.Instance.continueDiamondCost;
            revivalTimes.text = curRevivalTimes.ToString();
            diamondNum.text = cost.ToString();
            videoBtn.interactable = Singleton<CNBADShowManager>.Instance.IsVideoReady();
            diamondBtn.interactable = CNBDataMananger.Instance.Diamond >= cost;

            videoBtn.onClick.AddListener(() =>
            {
                HasClickBtn();
                Singleton<CNBADShowManager>.Instance.ShowVideo("GameContinue", (reward, hasShowVideo) =>
                {
                    AfterChoose(reward);
                });
            });
            diamondBtn.onClick.AddListener(() =>
            {
                HasClickBtn();
                CNBDataMananger.Instance.Diamond -= cost;
                AfterChoose(true);
            });
            closeBtn.onClick.AddListener(() =>
            {
                HasClickBtn();
                AfterChoose(false);
            });
        }

        void HasClickBtn()
        {
            videoBtn.interactable = false;
            diamondBtn.interactable = false;
            closeBtn.interactable = false;
        }

        void AfterChoose(bool revive)
        {
            Close();
            if (revive)
            {
                MonoSingleton<BelmeRixController>.Instance.GameContinue();
            }
            else
            {
                MonoSingleton<BelmeRixController>.Instance.GameOver(false);
            }
        }

        protected override void DestroyAction()
        {
            Singleton<CNBTopWindow>.Instance.CloseView("CNBContinueView");
        }
    }
}
