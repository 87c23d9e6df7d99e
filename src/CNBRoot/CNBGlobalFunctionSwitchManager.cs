using System.Collections.Generic;
using GiftClient;

namespace CNBRoot
{
    /// <summary>
    /// Feature switches, from the remote config by their names. The NoAds switchers say whether a
    /// reward needs a video: when one is off, a reward whose video is not ready is given without it.
    /// </summary>
    public class CNBGlobalFunctionSwitchManager : Singleton<CNBGlobalFunctionSwitchManager>
    {
        //离线收益倍率随关卡增长
        public bool OfflieMultipleRewardSwotch;
        //结算倍率按配置表
        public bool GameOverMultipleRewardSwotch;
        public bool LevelUpMultipleRewardSwotch;
        public bool BonusNoAdsSwitcher;
        public bool OfflineNoAdsSwitcher;
        public bool UpgradeNoAdsSwitcher;
        public bool ShowVideoIconSwitcher;

        public CNBGlobalFunctionSwitchManager()
        {
            foreach (KeyValuePair<string, bool> item in GiftConfigCache.Instance.RemoteConfig.function_switch_config)
            {
                GetType().GetField(item.Key).SetValue(this, item.Value);
            }
        }
    }
}
