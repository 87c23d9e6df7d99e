// Stand-in for the Gift IAP SDK's product list (LitJson maps the public fields).
using System.Collections.Generic;

namespace GiftCore.Iap
{
    public class GiftIAPConfig
    {
        public List<GiftIAPInfo> iap_list;
    }
}
