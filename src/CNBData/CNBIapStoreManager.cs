using System.Collections.Generic;
using CNBRoot;
using CNBUtil;
using GiftClient;
using GiftCore.Iap;
using CNBView;
using System;
using System.Linq;
using GooglePlayMiddleware;
using GooglePlayMiddleware.Network.Model;
using LitJson;
using MaxCore;
using UnityEngine;
using System.Globalization;

namespace CNBData
{
    public class CNBIapStoreManager : Singleton<CNBIapStoreManager>
    {
        // config data
        private const string UNITY_CNB_STORE_UI_PARAM_INDEX = "UNTIY_CNB_STORE_UI_PARAM_INDEX";

        public enum StoreType
        {
            Diamond,
            Coin,
        }

        public int StoreUIParamIndex
        {
            get { return CNBPrefsHelper.Instance.GetValue(UNITY_CNB_STORE_UI_PARAM_INDEX, 0); }
            set { CNBPrefsHelper.Instance.SaveValue(UNITY_CNB_STORE_UI_PARAM_INDEX, value); }
        }

        public void InitIAP()
        {
            GiftIAPConfig iapConfig = GiftIapConfig();
            CNBPurchaseManager.Instance.InitIapConfig(iapConfig);
            IapManager.Instance.InitIap(iapConfig,
                b => { CNBSubscribeVIPManager.Instance.IsSubscribing = b; });
        }

        // 店铺数据
        public List<GiftIAPInfo> GetStoreData(StoreType storeType)
        {
            return InitIapConfig(storeType);
        }

        public List<GiftStoreIapUIParams> GetStoreItemOrder(StoreType storeType)
        {
            if (StoreUIParamIndex == 0 && CNBDataMananger.Instance.GameDay > 3)
            {
                StoreUIParamIndex = 1;
            }

            return CreateStoreUIParam(GiftUIParams(), storeType)[StoreUIParamIndex];
        }

        public void SetNextStoreUIParam(double price)
        {
            if (StoreUIParamIndex == 4)
            {
                return;
            }

            if (StoreUIParamIndex == 0 || StoreUIParamIndex == 1)
            {
                if (price <= 9.99f)
                {
                    StoreUIParamIndex = 2;
                }
                else if (price > 9.99f && price < 39.99f)
                {
                    StoreUIParamIndex = 3;
                }
                else if (price >= 39.99f)
                {
                    StoreUIParamIndex = 4;
                }
            }
            else
            {
                if (price >= float.Parse(GetStoreItemOrder(StoreType.Diamond)[3].sku.Split('_')[3], CultureInfo.InvariantCulture))
                {
                    StoreUIParamIndex++;
                }
            }
        }

        private List<GiftIAPInfo> InitIapConfig(StoreType storeType)
        {
            GiftIAPConfig iapConfig = GiftIapConfig();
            return CreateStoreItem(iapConfig, storeType);
        }

        private GiftIAPConfig GiftIapConfig()
        {
            GiftRemoteConfig remoteConfig = GiftConfigCache.Instance.RemoteConfig;
            GiftIAPConfig iapConfig = null;
            if (remoteConfig != null && remoteConfig.iap_config != null && remoteConfig.iap_config.iap_list != null)
            {
                iapConfig = remoteConfig.iap_config;
            }
            else
            {
                iapConfig = CreateLocalIapConfig();
            }

            return iapConfig;
        }

        private GiftUIParamsConfig GiftUIParams()
        {
            GiftRemoteConfig remoteConfig = GiftConfigCache.Instance.RemoteConfig;
            if (remoteConfig != null && remoteConfig.iap_config != null && remoteConfig.iap_config.iap_list != null)
            {
                return remoteConfig.ui_params_config;
            }

            return CreateLocalIapUIParams();
        }

        private List<GiftIAPInfo> CreateStoreItem(GiftIAPConfig iapConfig, StoreType storeType)
        {
            List<GiftIAPInfo> iapInfoList = new List<GiftIAPInfo>();
            if (iapConfig != null && iapConfig.iap_list.Count > 0)
            {
                foreach (var info in iapConfig.iap_list)
                {
                    if (info == null)
                    {
                        continue;
                    }

                    switch (storeType)
                    {
                        case StoreType.Coin:
                            if (info.sku.Contains("coins"))
                            {
                                iapInfoList.Add(info);
                            }

                            break;
                        case StoreType.Diamond:
                            if (info.sku.Contains("diamonds"))
                            {
                                iapInfoList.Add(info);
                            }

                            break;
                    }
                }
            }

            return iapInfoList;
        }

        private List<List<GiftStoreIapUIParams>> CreateStoreUIParam(GiftUIParamsConfig storeUIParams,
            StoreType storeType)
        {
            switch (storeType)
            {
                case StoreType.Coin:
                    return storeUIParams.store_iap_list_coin;
                case StoreType.Diamond:
                    return storeUIParams.store_iap_list_diamond;
                default:
                    return null;
            }
        }

        /** 创建不能联网状态下的IAP配置 */
        private GiftIAPConfig CreateLocalIapConfig()
        {
            string platform = "Android";
#if UNITY_IOS
            platform = "Ios";
#endif
            TextAsset textAsset = Resources.Load("Data/" + platform + "/local_iap_config") as TextAsset;
            if (textAsset != null)
            {
                GiftIAPConfig localConfig = JsonMapper.ToObject<GiftIAPConfig>(textAsset.text);
                localConfig.iap_list.ForEach(info => { info.local_data = true; });
                return localConfig;
            }

            return null;
        }

        /** 创建不能联网状态下的商店UI参数 */
        private GiftUIParamsConfig CreateLocalIapUIParams()
        {
            string platform = "Android";
#if UNITY_IOS
            platform = "Ios";
#endif
            TextAsset textAsset = Resources.Load("Data/" + platform + "/local_iap_ui_param") as TextAsset;
            if (textAsset != null)
            {
                GiftUIParamsConfig localConfig = JsonMapper.ToObject<GiftUIParamsConfig>(textAsset.text);
                return localConfig;
            }

            return null;
        }

        public GiftIAPInfo GetIapInfoBuySku(string skuParam)
        {
            GiftIAPConfig giftiapConfig = this.GiftIapConfig();
            if (giftiapConfig != null && giftiapConfig.iap_list != null)
            {
                List<GiftIAPInfo> list = giftiapConfig.iap_list;
                foreach (GiftIAPInfo iapInfo in list)
                {
                    if (iapInfo.sku == skuParam)
                    {
                        return iapInfo;
                    }
                }
            }

            return null;
        }
    }
}
