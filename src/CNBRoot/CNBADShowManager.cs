using System;
using GiftVideoAds;

namespace CNBRoot
{
    /// <summary>
    /// Rewarded videos through the video ads SDK. IsAdShowing is set when a video starts and stays
    /// set until the offline manager clears it on the return to the foreground, which then pays no
    /// offline coins.
    /// </summary>
    public class CNBADShowManager : Singleton<CNBADShowManager>
    {
        private const string VideoPlacement = "global";

        public bool IsAdShowing;

        public bool IsVideoReady()
        {
            return GiftVideoAdsHelper.Instance.IsVideoReady(VideoPlacement, null, false);
        }

        //回调参数: 是否获得奖励, 是否播放了视频
        public void ShowVideo(string placement, Action<bool, bool> onFinish)
        {
            IsAdShowing = true;
            GiftVideoAdsHelper.Instance.ShowVideo(placement, finished =>
            {
                onFinish(finished, true);
            });
        }

        //结算界面的广告点: 直接继续
        public void CheckResultAd(Action onContinue)
        {
            onContinue();
        }
    }
}
