// Stand-in for the Gift IAP SDK's purchase results.
namespace GiftCore.Iap
{
    public static class PurchaseManager
    {
        public enum eIapResult
        {
            ok,
            failed
        }
    }
}
