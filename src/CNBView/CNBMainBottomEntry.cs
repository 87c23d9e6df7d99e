/*
 * Wires the three bottom-bar buttons of the main screen (daily tasks, plane upgrade, store) and
 * keeps tips on the first two. Start adds click handlers that play a transition before opening
 * each view, creates the tips, works out once whether any locked plane can be bought with coins,
 * sets both tips and subscribes to diamond and daily-task changes; OnDestroy removes those
 * subscriptions.
 */
namespace CNBView
{
    using System.Collections;
    using CNBData;
    using BelmeRix;
    using CNBRoot;
    using TalreTia;
    using UnityEngine;
    using UnityEngine.UI;

    public class CNBMainBottomEntry : MonoBehaviour
    {
        [SerializeField]
        private Button _dailyTaskBtn;

        [SerializeField]
        private Button _upgradeBtn;
        [SerializeField]
        private Button _iapStoreBtn;

        private GameObject _dailyTaskTip;
        private GameObject _upgradeTip;

        private bool _canUnlockPlaneWithCoin;
        
        void Start()
        {
            // The user-package bar state is reset with all flags false before the transition into
            // the daily tasks view.
            _dailyTaskBtn.onClick.AddListener(() =>
            {
                Hashtable hashtable = new Hashtable
                {
                    { "HideCoinsAdd", false },
                    { "DiamondAddStatu", false },
                    { "WithAnim", false }
                };
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);

                CNBTransitionMask.Instance.PlayOnce(delegate
                {
                    WindowManager.ShowView("DailyTasks/CNBDailyTasksView");
                });
            });

            // The home view is closed while the plane upgrade view is open; that view's close
            // callback reopens the home view.
            _upgradeBtn.onClick.AddListener(() =>
            {
                CNBTransitionMask.Instance.PlayOnce(delegate
                {
                    CNBNormalWindow.Instance.CloseView("HomeView/CNBHomeView");
                    CNBNormalWindow.Instance.ShowView("CNBPlaneUpgradeView").GetComponent<FennoTro.DALTALINHomePlaneUpgradeView>().OnCloseViewInGame = () =>
                        CNBNormalWindow.Instance.ShowView("HomeView/CNBHomeView");
                });
            });
            // The user-package state change is posted from the second callback given to PlayOnce,
            // not before the transition as the daily task button does.
            _iapStoreBtn.onClick.AddListener(() =>
            {
                CNBTransitionMask.Instance.PlayOnce(delegate
                {
                    CNBTopWindow.Instance.ShowView("StoreView/CNBDiamondStoreView");
                }, delegate
                {
                    Hashtable hashtable = new Hashtable
                    {
                        { "HideCoinsAdd", false },
                        { "DiamondAddStatu", false },
                        { "WithAnim", false }
                    };
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);
                });
            });
            // When daily tasks are unavailable the button is disabled; OnDailyTaskStatuChange
            // hides its tip in the same case.
            if (!CNBDailyFunctionDataManager.Instance.CanShowDailyTasks())
            {
                _dailyTaskBtn.interactable = false;
            }
            _dailyTaskTip = CNBDailyFunctionDataManager.Instance.CreatWidgetTip(_dailyTaskBtn.transform, new Vector2(93.2f, 68));
            _upgradeTip = CNBDailyFunctionDataManager.Instance.CreatWidgetTip(_upgradeBtn.transform, new Vector2(93.2f, 68));

            // Must run before OnDiamondChange below, which reads its result; later changes do not
            // recompute it.
            CheckUnlockPlaneWithCoin();

            OnDailyTaskStatuChange();
            OnDiamondChange();

            CNBDataMananger.Instance.OnDiamondChange += OnDiamondChange;
            CNBDailyFunctionDataManager.Instance.OnDailyTaskStatuChange += OnDailyTaskStatuChange;
        }
        
        private void OnDiamondChange()
        {
            // Shown when diamonds reach the cheapest plane's diamond price or any locked plane can
            // be bought with coins. Example: 300 diamonds and a cheapest price of 250 shows the
            // tip.
            _upgradeTip.SetActive(CNBDataMananger.Instance.Diamond >= CNBSkinManager.Instance.GetCheapestPlaneDiamondPrice() || _canUnlockPlaneWithCoin);
        }

        private void OnDailyTaskStatuChange()
        {
            // Shown only when a task is complete and daily tasks are available.
            _dailyTaskTip.SetActive(CNBDailyFunctionDataManager.Instance.HasCompleteTask() && CNBDailyFunctionDataManager.Instance.CanShowDailyTasks());
        }

        private void CheckUnlockPlaneWithCoin()
        {
            var lockPlanes = CNBSkinManager.Instance.GetCannonLockID();
            // Stops at the first locked plane that can be bought with coins; the flag is never set
            // back to false.
            foreach (int id in lockPlanes)
            {
                if (CNBSkinManager.Instance.CanGetPlaneWithCoin(id))
                {
                    _canUnlockPlaneWithCoin = true;
                    break;
                }
            }
        }

        private void OnDestroy()
        {
            CNBDailyFunctionDataManager.Instance.OnDailyTaskStatuChange -= OnDailyTaskStatuChange;
            CNBDataMananger.Instance.OnDiamondChange -= OnDiamondChange;
        }
    }
}
