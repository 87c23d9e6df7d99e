using System.Collections.Generic;
using System.Globalization;
using CNBData;
using GiftCore.Iap;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRoot
{
    /// <summary>
    /// The packs of one kind, one under another in the order the store manager gives, each with the
    /// amount and price its sku carries (cnb_coins_1000_0.99). A tap buys the pack; a paid one adds
    /// its amount to the coins or diamonds and moves the store order on.
    /// </summary>
    public class CNBIapStoreList : MonoBehaviour
    {
        private const float ItemHeight = 110f;

        [SerializeField]
        private CNBIapStoreManager.StoreType storeType;

        void Start()
        {
            List<GiftIAPInfo> packs = CNBIapStoreManager.Instance.GetStoreData(storeType);
            List<GiftStoreIapUIParams> order = CNBIapStoreManager.Instance.GetStoreItemOrder(storeType);
            for (int i = 0; i < order.Count; i++)
            {
                GiftIAPInfo info = packs.Find(pack => pack.sku == order[i].sku);
                string[] sku = info.sku.Split('_');
                GameObject item = Instantiate(AssetUtils.GetView("StoreView/CNBIapStoreItem"), transform);
                item.name = info.sku;
                ((RectTransform)item.transform).anchoredPosition = new Vector2(0f, -ItemHeight * i);
                item.transform.Find("Amount").GetComponent<Text>().text = sku[2];
                item.transform.Find("Price").GetComponent<Text>().text = sku[3];
                item.GetComponent<Button>().onClick.AddListener(() =>
                    Buy(info, int.Parse(sku[2]), double.Parse(sku[3], CultureInfo.InvariantCulture)));
            }
        }

        private void Buy(GiftIAPInfo info, int amount, double price)
        {
            CNBPurchaseManager.Instance.Purchase(info, (result, product, error) =>
            {
                if (result != PurchaseManager.eIapResult.ok)
                {
                    return;
                }
                if (storeType == CNBIapStoreManager.StoreType.Coin)
                {
                    CNBDataMananger.Instance.Coin += amount;
                }
                else
                {
                    CNBDataMananger.Instance.Diamond += amount;
                }
                CNBIapStoreManager.Instance.SetNextStoreUIParam(price);
            });
        }
    }
}
