// Stand-in for the Gift IAP SDK's product: its store id, and whether it came from the local file.
namespace GiftCore.Iap
{
    public class GiftIAPInfo
    {
        public string sku;
        public bool local_data;
    }
}
