// Stand-in for the Gift IAP SDK's store slot: the product shown there.
namespace GiftCore.Iap
{
    public class GiftStoreIapUIParams
    {
        public string sku;
    }
}
