// Stand-in for the Gift IAP SDK's billing: nothing is ever paid here, unless a test sets PaidByTest.
using System;
using UnityEngine;

namespace GiftCore.Iap
{
    public class IapManager
    {
        public static readonly IapManager Instance = new IapManager();

        /// <summary>Set only by tests: the billing then answers paid.</summary>
        public bool PaidByTest;

        static IapManager()
        {
            EngineHost.Resetting += () => Instance.PaidByTest = false;
        }

        /// <summary>The billing answers that no subscription is paid.</summary>
        public void InitIap(GiftIAPConfig config, Action<bool> onSubscriptionChecked)
        {
            GiftSdkAnswers.Later(() => onSubscriptionChecked(false));
        }

        public void Purchase(GiftIAPInfo info, Action<PurchaseManager.eIapResult, GiftIAPInfo, string> callback)
        {
            bool paid = PaidByTest;
            GiftSdkAnswers.Later(() =>
            {
                if (paid)
                {
                    callback(PurchaseManager.eIapResult.ok, info, null);
                }
                else
                {
                    callback(PurchaseManager.eIapResult.failed, info, "Billing is not available.");
                }
            });
        }
    }
}
