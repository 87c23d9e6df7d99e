// Stand-in for the Gift video ads SDK: a video is always ready and plays to its end.
using System;

namespace GiftVideoAds
{
    public class GiftVideoAdsHelper
    {
        public static readonly GiftVideoAdsHelper Instance = new GiftVideoAdsHelper();

        public bool IsVideoReady(string placement, Action onLoaded, bool load)
        {
            return true;
        }

        /// <summary>The video ends, watched, in the frame step.</summary>
        public void ShowVideo(string placement, Action<bool> onFinished)
        {
            GiftSdkAnswers.Later(() => onFinished(true));
        }
    }
}
