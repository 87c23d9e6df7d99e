using System;

namespace CNBRoot
{
    /// <summary>
    /// Subscription state reported by the billing service when the IAP starts; VIP players get more
    /// revivals.
    /// </summary>
    public class CNBSubscribeVIPManager : Singleton<CNBSubscribeVIPManager>
    {
        //VIP每日复活次数和每局复活次数
        public int vipDailyRevivalTimes = 3;
        public int vipEachGameRevivalTimes = 2;

        public event Action<bool> OnSubscriptionStatuChange;

        private bool _isSubscribing;

        public bool IsSubscribing
        {
            get { return _isSubscribing; }
            set
            {
                if (_isSubscribing != value)
                {
                    _isSubscribing = value;
                    if (OnSubscriptionStatuChange != null)
                    {
                        OnSubscriptionStatuChange(value);
                    }
                }
            }
        }
    }
}
