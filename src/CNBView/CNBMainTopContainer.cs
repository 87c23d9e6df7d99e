/*
 * Runs the top bar of the main screen: the settings button logs a click event and opens the
 * settings view, and the no-ads button is shown only while ads are on. Until remote config and
 * store info for the no-ads SKU are available, the no-ads button only shows a no-internet tip;
 * InitNoAdIcon runs again on each "OnGetRemoteConfig" notification to switch it to a real
 * purchase. Changes to the no-ads flag and to the subscription both show or hide the button, and
 * OnDestroy removes every subscription made in Start.
 */
using CNBAnimation;
using CNBData;
using BelmeRix;
using CNBRoot;
using CNBUtil;
using CNBView;
using TalreTia;
using GiftClient;
using GiftCore.Iap;
using GiftUnityNetwork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace CNBView
{
    public class CNBMainTopContainer : MonoBehaviour
    {
        [SerializeField]
        private Button settingBtn;

        [SerializeField]
        private Button gameBGBtn;

        [SerializeField]
        private Button noAdBtn;

        [SerializeField]
        private GameObject leftSpan;

        [SerializeField]
        private GameObject topSpan;


        private float _timeMark;
        void Start()
        {
            settingBtn.onClick.AddListener(()=>{
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "settings");
                Singleton<CNBTopWindow>.Instance.ShowView("CNBSettingView");
            });

            // Runs once here and again on each "OnGetRemoteConfig" notification, by which time
            // remote config may have arrived.
            InitNoAdIcon();
            Singleton<CNBDataMananger>.Instance.OnNoAdStatuChange += OnNoAdStatuChange;
            Singleton<CNBSubscribeVIPManager>.Instance.OnSubscriptionStatuChange += OnNoAdStatuChange;
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnUnlockNewCannon);
            NotificationCenter.DefaultCenter.AddObserver(this,"OnGetRemoteConfig");
        }

        public void Dismiss()
        {
            // Plays the exit animation on both spans; each needs a CNBInOutAnim component.
            leftSpan.GetComponent<CNBInOutAnim>().Dismiss();
            topSpan.GetComponent<CNBInOutAnim>().Dismiss();
        }

        private void OnDestroy()
        {
            Singleton<CNBDataMananger>.Instance.OnNoAdStatuChange -= OnNoAdStatuChange;
            Singleton<CNBSubscribeVIPManager>.Instance.OnSubscriptionStatuChange -= OnNoAdStatuChange;
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnUnlockNewCannon);
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnGetRemoteConfig");
        }

        private void InitNoAdIcon()
        {
            // The button is optional; without it nothing else in this method runs.
            if (noAdBtn == null)
            {
                return;
            }
            if (!Singleton<CNBDataMananger>.Instance.isNoAds)
            {
                noAdBtn.gameObject.SetActive(true);
            }
            else
            {
                noAdBtn.gameObject.SetActive(false);
            }
            // Fallback handler used while no store product is known: it only shows an "OOPS!"
            // no-internet tip and passes 2f to AutoOpenTip.
            noAdBtn.onClick.AddListener(() => {
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "remove_ads");
                GameObject noInternetTip = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                noInternetTip.GetComponent<CNBInternetLoadingView>().ShowLoading();
                noInternetTip.GetComponent<CNBInternetLoadingView>().Init("OOPS!", "No internet connection.");
                noInternetTip.GetComponent<CNBInternetLoadingView>().AutoOpenTip(2f);
            });
            // The purchase is wired only once remote config exists and the store returns info for
            // the "cnb_no_ads_2.99" SKU; otherwise the fallback stays.
            if (noAdBtn != null && Singleton<GiftConfigCache>.Instance.RemoteConfig != null)
            {
                GiftIAPInfo iapInfo = Singleton<CNBIapStoreManager>.Instance.GetIapInfoBuySku("cnb_no_ads_2.99");
                if (iapInfo == null)
                {
                    return;
                }
                // Removing all listeners drops the fallback, so a click only starts the purchase.
                noAdBtn.onClick.RemoveAllListeners();
                noAdBtn.onClick.AddListener(() => {
                    Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "remove_ads");
                    Singleton<CNBPurchaseManager>.Instance.Purchase(iapInfo, (result, product, error) =>
                    {
                        if (result == PurchaseManager.eIapResult.ok)
                        {
                            // On a successful purchase the flag is set locally and also uploaded;
                            // both upload callbacks are empty, so the result is ignored.
                            Singleton<CNBDataMananger>.Instance.isNoAds = true;
                            LoadUserNoAdPurchaseDataConfig loadUserDataParam = new LoadUserNoAdPurchaseDataConfig();
                            loadUserDataParam.is_Purchase_NoAds = true;
                            Client.UploadUserData<LoadUserDataAPIOutput>(loadUserDataParam, (onSuccess) =>
                            {    
                            }, (onFail) =>
                            {
                            }, true);
                        }
                    });
                });
            }
        }

        private void ShowStoreView(CNBStoreItem.SkinType type)
        {
            // Opens the store window and passes the skin type to the view's Init.
            GameObject go = Singleton<CNBNormalWindow>.Instance.ShowView("StoreView/CNBStoreView");
            go.GetComponent<CNBStoreView>().Init(type);
        }

        private void OnNoAdStatuChange(bool isNoAd)
        {
            if (noAdBtn != null)
            {
                // Both the no-ads flag and subscription changes arrive here; true hides the
                // button.
                noAdBtn.gameObject.SetActive(!isNoAd);
            }
        }

        private void OnGetRemoteConfig() {
            InitNoAdIcon();
        }
    }
}
