namespace CNBRoot
{
    /// <summary>
    /// Feature switches. The NoAds switchers say whether a reward needs a video: when one is off, a
    /// reward whose video is not ready is given without it.
    /// </summary>
    public class CNBGlobalFunctionSwitchManager : Singleton<CNBGlobalFunctionSwitchManager>
    {
        //离线收益倍率随关卡增长
        public bool OfflieMultipleRewardSwotch = true;
        //结算倍率按配置表
        public bool GameOverMultipleRewardSwotch = true;
        public bool LevelUpMultipleRewardSwotch = true;
        public bool BonusNoAdsSwitcher = true;
        public bool OfflineNoAdsSwitcher = true;
        public bool UpgradeNoAdsSwitcher = true;
        public bool ShowVideoIconSwitcher = true;
    }
}
