/*
 * Controls the home screen. On load it announces the return to the main UI, queues and opens
 * startup popups, sets the package bar, and listens for notifications that hide sections, open the
 * store or start a run. Update sets the background music volume from how many windows are open and
 * offers a leave-game prompt on Escape. Observers and the fire-speed handler are removed in
 * OnDestroy. Moving to the map or to the diamond store goes through the transition mask's
 * PlayOnce.
 */
using System.Collections;
using System.Linq;
using CNBAnimation;
using CNBData;
using BelmeRix;
using CNBRoot;
using CNBView;
using TalreTia;
using DG.Tweening;
using UnityEngine;

namespace CNBView
{
    public class CNBHomeView : MonoBehaviour
    {
        [SerializeField]
        GameObject bottomObj;
        [SerializeField]
        GameObject mainObj;
        [SerializeField]
        Transform topObj;
        [SerializeField]
        CNBHomePlaneContainer planeContainer;

        /// <summary>
        /// These window roots are found by name in Start, and Update reads their child counts, so
        /// both objects must exist in the scene when Start runs.
        /// </summary>
        private Transform windowNormal;
        private Transform window5;

        #region PageEvent
        public void EnterMap()
        {
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(delegate ()
            {
                // This table is posted before the map view is shown, so package listeners receive
                // it first.
                Hashtable table = new Hashtable()
                {
                        { "isShowCoin",false},
                        { "isShow",false},
                };
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, table);
                var mapView = Singleton<CNBNormalWindow>.Instance.ShowView("Map/PNBMapView");
                mapView.GetComponent<PNBViewMap.PNBMapView>().InitMap(false);
            }, null);
        }
        #endregion
        #region Life

        void Awake()
        {
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnBackToMainUI);
            NotificationCenter.DefaultCenter.AddObserver(this, "OnEnterGame");
            NotificationCenter.DefaultCenter.AddObserver(this, "OnShowStore");

            // The counter goes up in Awake, so each time this view is created it rises by one.
            Singleton<CNBDataMananger>.Instance.EnterMainViewTimes++;
        }

        void Start()
        {
            // While the swipe guide is unfinished, its level start is logged here. OnEnterGame
            // logs the finish and sets the flag, so the pair is logged only until the first run
            // starts.
            if (!Singleton<CNBDataMananger>.Instance.HasShowGuide)
            {
                Singleton<EventLogger>.Instance.OnStartGameLevel("swipe_to_shoot");
            }

            MonoSingleton<CNBData.CNBDailyFunctionDataManager>.Instance.CanShowDailyTasks();

            // Popups are only enqueued here. OpenViewInQueue below opens the queue after all three
            // checks.
            if (MonoSingleton<CNBDailyFunctionDataManager>.Instance.CanShowDailyReward(false))
            {
                MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.DailyReward);
            }

            if (MonoSingleton<CNBOfflineDataManager>.Instance.HasOfflineCoins())
            {
                MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.OfflineBonus);
            }

            // The upgrade guide waits until the player is past level 3: at level 4 with the guide
            // unseen it is enqueued, at level 3 it is not.
            if (!Singleton<CNBDataMananger>.Instance.HasShowUpgradeGuide && MonoSingleton<BelmeRixData>.Instance.GameLevel > 3)
            {
                MonoSingleton<CNBMainViewWindowQueue>.Instance.EnQueue(WindowType.UpgradeGuide);
            }

            MonoSingleton<CNBMainViewWindowQueue>.Instance.OpenViewInQueue();

            MonoSingleton<BelmeRixData>.Instance.OnFireSpeedChange += CheckSkinCondition;

            // All three flags are sent as true here. The store's second PlayOnce callback sends
            // the same keys set to false.
            Hashtable table = new Hashtable();
            table.Add("HideCoinsAdd", true);
            table.Add("DiamondAddStatu", true);
            table.Add("WithAnim", true);
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, table);

            windowNormal = GameObject.Find("Window(Normal)").transform;
            window5 = GameObject.Find("Window(5)").transform;

            NotificationCenter.DefaultCenter.AddObserver(this, "OnMainTabHide");
        }

        void Update()
        {
            // The louder 0.6 volume applies only when Window(Normal) holds exactly two children
            // and Window(5) holds none. A third child under Window(Normal), for example, drops it
            // to 0.2.
            if (windowNormal.childCount == 2 && window5.childCount == 0)
            {
                HQSound.SetSingleAudioVolume("CNBMainBgAudio", 0.6f);
            }
            else
            {
                HQSound.SetSingleAudioVolume("CNBMainBgAudio", 0.2f);
            }

            // The leave prompt opens only when IsOnlyMainView returns true.
            if (Input.GetKeyDown(KeyCode.Escape) && CNBOfflineDataManager.IsOnlyMainView())
            {
                Singleton<CNBTopWindow>.Instance.ShowView("PNBLeaveGameView");
            }
        }


        void OnDestroy()
        {
            MonoSingleton<BelmeRixData>.Instance.OnFireSpeedChange -= CheckSkinCondition;
            HQSound.StopAudio("CNBMainBgAudio");
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnEnterGame");
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnMainTabHide");
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnShowStore");
        }
        #endregion

        private void CheckSkinCondition()
        {
            // Runs on every fire speed change. When any skin is ready to unlock, the first value
            // in the dictionary goes to the unlock view shown with 10, so one skin is handled per
            // call.
            if (Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Count > 0)
            {
                var thisSkin = Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Values.First();
                var mapView = WindowManager.ShowView("CNBUnlockMapView", 10);
                mapView.GetComponent<CNBUnlockMapView>().initData(thisSkin);
            }
        }

        #region Notification

        public void OnMainTabHide(NotificationCenter.Notification notification)
        {
            var table = notification.data;
            if (table != null)
            {

                // "show" is tested first, so a table holding both keys shows everything. A table
                // with neither key changes nothing, while null data hides main and bottom and
                // keeps only the top.
                if (table.ContainsKey("show"))
                {
                    mainObj.SetActive(true);
                    bottomObj.SetActive(true);
                    topObj.gameObject.SetActive(true);
                }
                else if (table.ContainsKey("showDR"))
                {
                    mainObj.SetActive(false);
                    bottomObj.SetActive(false);
                    topObj.gameObject.SetActive(true);
                }
            }
            else
            {
                mainObj.SetActive(false);
                bottomObj.SetActive(false);
                topObj.gameObject.SetActive(true);
            }


        }

        public void OnShowStore(NotificationCenter.Notification notification)
        {
            // The store opens only while the bottom section is inactive; otherwise the
            // notification is ignored.
            if (!bottomObj.activeSelf)
            {
                MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(delegate ()
                {
                    var view = Singleton<CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView").GetComponent<CNBDiamondStoreView>();
                    var table = notification.data;
                    // An "isCoin" key, whatever its value, moves the store to its coin section.
                    if (table != null && table.ContainsKey("isCoin"))
                    {
                        view.MoveToCoinView();
                    }
                }, delegate ()
                {
                    Hashtable table = new Hashtable();
                    table.Add("HideCoinsAdd", false);
                    table.Add("DiamondAddStatu", false);
                    table.Add("WithAnim", false);
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, table);
                });
            }
        }

        private void OnEnterGame()
        {
            Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "start_area", null);

            if (!Singleton<CNBDataMananger>.Instance.HasShowGuide)
            {
                Singleton<EventLogger>.Instance.OnFinishGameLevel("swipe_to_shoot");
                Singleton<CNBDataMananger>.Instance.HasShowGuide = true;

            }
            // Both sections are dismissed before the plane container gets OnReadyToStarGame.
            bottomObj.gameObject.GetComponent<CNBInOutAnim>().Dismiss();
            topObj.gameObject.GetComponent<CNBMainTopContainer>().Dismiss();
            planeContainer.OnReadyToStarGame();
        }
        #endregion
    }
}
