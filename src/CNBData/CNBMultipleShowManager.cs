/*
 * Turns a reward multiple and a coin amount into the values shown to the player, using a
 * remote-config forced multiple where zero means no forcing.
 */
using CNBUtil;
using GiftClient;
using UnityEngine;

namespace CNBData
{
    public class CNBMultipleShowManager : Singleton<CNBMultipleShowManager>
    {
        private int ForceShowMultiple
        {
            get
            {
                return GiftConfigCache.Instance.RemoteConfig.misc_config.force_show_reward_multiple;
            }
        }

        public int GetMultipleShow(float originMultiple)
        {
            // With forcing off, the real multiple is truncated, so 2.5 shows as 2.
            return (int)((ForceShowMultiple == 0) ? originMultiple : ForceShowMultiple);
        }

        //给出原始倍数下的金币，返回手机上显示的金币数
        public int AdjustMultipleRewardShow(int originCoin, float originMultiple)
        {
            if (ForceShowMultiple == 0)
            {
                return originCoin;
            }

            // The real reward is divided by the forced multiple and rounded up. For example, 25
            // coins at 2.5 give 62, and a forced multiple of 3 gives 20 remainder 2, so 21 is
            // shown.
            originCoin = (int)(originCoin * originMultiple);

            int quotient = originCoin / ForceShowMultiple;
            int remainder = originCoin % ForceShowMultiple;
            return remainder == 0 ? quotient : quotient + 1;
        }
    }
}
