// Stand-in for the Gift client SDK's remote config: the parts the game reads (LitJson maps the public fields).
using System.Collections.Generic;
using GiftCore.Iap;

namespace GiftClient
{
    public class GiftRemoteConfig
    {
        public GiftIAPConfig iap_config;
        public GiftUIParamsConfig ui_params_config;
        public MiscConfig misc_config;
        public BonusConfig bonus_config;
        public Dictionary<string, bool> function_switch_config;

        public class MiscConfig
        {
            public int force_show_reward_multiple;
            public SpinConfig spin_config;
        }

        public class SpinConfig
        {
            public VideoSpin video_spin;
            public DiamondSpin diamond_spin;
            public EffectRequirement effect_requirement;
        }

        public class VideoSpin
        {
            public int max_storage_times;
            public double cool_down_hours;
        }

        public class DiamondSpin
        {
            public int cost;
        }

        public class EffectRequirement
        {
            public int level;
            public int day;
        }

        public class BonusConfig
        {
            public LikeBonus like_bonus;
        }

        public class LikeBonus
        {
            public bool enable;
            public int reward;
            public EffectRequirement effect_requirement;
        }
    }
}
