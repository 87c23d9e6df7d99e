using System;
using System.Collections;
using BelmeRix;
using CNBData;
using CNBView;
using GiftUnityNetwork;
using UnityEngine;

namespace CNBRoot
{
    /// <summary>
    /// Runs the game's setup on the loading screen: loads the user data from the game server, then
    /// the config tables and the data managers, posting the loading progress as it goes.
    /// </summary>
    public class BelmeRixSetUp : MonoSingleton<BelmeRixSetUp>
    {
        public BelmeRixModeConfig.BelmeRixModeType CurGameMode = BelmeRixModeConfig.BelmeRixModeType.Plane;

        private void Awake()
        {
            instance = this;
            // The main scene reads CurGameMode from this object.
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            DoSetup();
        }

        public void DoSetup()
        {
            Client.LoadUserData<LoadUserDataAPIOutput>(output =>
            {
                // The game day comes first: the spin setup reads it.
                Action[] steps =
                {
                    CNBUpdateDataHelper.UpdateGameDay,
                    BelmeRixDataSetting.Init,
                    () => CNBOfflineDataManager.Instance.Init(),
                    () => CNBSpinDataManager.Instance.Init(),
                    () => CNBTimeLimitAdditionFunctionManager.Instance.Init(),
                    () => CNBIapStoreManager.Instance.InitIAP()
                };
                for (int i = 0; i < steps.Length; i++)
                {
                    steps[i]();
                    Post(CNBLoadingViewNotificationConst.Progress, (i + 1f) / steps.Length);
                }
            }, error =>
            {
                Post(CNBLoadingViewNotificationConst.NetworkError, true);
            });
        }

        private void Post(string key, object value)
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "OnLoadingProgressChange", new Hashtable { { key, value } });
        }
    }
}
