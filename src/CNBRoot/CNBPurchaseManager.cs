/*
 * Keeps the IAP product config it is given, and wraps each purchase so the result is logged with
 * the sku before the caller's callback runs.
 */
using System;
using GiftCore.Iap;
using UnityEngine;

namespace CNBRoot
{
    //内购: 商品配置和购买,经由 IAP SDK
    public class CNBPurchaseManager : Singleton<CNBPurchaseManager>
    {
        private GiftIAPConfig _iapConfig;

        public void InitIapConfig(GiftIAPConfig iapConfig)
        {
            _iapConfig = iapConfig;
            // The log reports 0 products when no config is given.
            Debug.Log("[CNBPurchaseManager] : iap products -> " + (_iapConfig != null ? _iapConfig.iap_list.Count : 0));
        }

        public void Purchase(GiftIAPInfo info, Action<PurchaseManager.eIapResult, GiftIAPInfo, string> onResult)
        {
            IapManager.Instance.Purchase(info, (result, product, error) =>
            {
                Singleton<EventLogger>.Instance.LogEvent("iap_purchase_result", info.sku, result.ToString(), error);
                onResult(result, product, error);
            });
        }
    }
}
