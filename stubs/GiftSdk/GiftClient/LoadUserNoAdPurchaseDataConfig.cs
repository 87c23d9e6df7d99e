// Stand-in for the Gift client SDK's user-data upload parameter: the no-ads purchase flag.
namespace GiftClient
{
    public class LoadUserNoAdPurchaseDataConfig
    {
        public bool is_Purchase_NoAds;
    }
}
