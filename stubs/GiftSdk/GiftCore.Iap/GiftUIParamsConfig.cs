// Stand-in for the Gift IAP SDK's store layouts: per layout index, the slots of the coin and diamond stores.
using System.Collections.Generic;

namespace GiftCore.Iap
{
    public class GiftUIParamsConfig
    {
        public List<List<GiftStoreIapUIParams>> store_iap_list_coin;
        public List<List<GiftStoreIapUIParams>> store_iap_list_diamond;
    }
}
