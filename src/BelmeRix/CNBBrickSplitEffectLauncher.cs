/*
 * Spawns the split particle that belongs to the current map skin.
 */
using UnityEngine;
using CNBView;
namespace BelmeRix
{
    public class CNBBrickSplitEffectLauncher : MonoSingleton<CNBBrickSplitEffectLauncher>
    {
        public void LaunchBrickSplitParticleEffect(Vector3 position, CNBRoot.CNBBrickBase.CNBBrickSize size)
        {
            var curEffect = CNBSkinManager.Instance.GetCurMapBrickParticle();
            // A skin value of "0" means no particle. Of the other values, only "watercolor" spawns
            // anything, and it uses the pooled CNBWaterColor effect.
            if (!curEffect.Equals("0"))
            {
                switch (curEffect)
                {
                    case "watercolor":
                        var go = TrashMan.spawn(BelmeRixViewConst.WaterColor, position);
                        go.transform.SetParent(transform, false);
                        go.GetComponent<CNBWaterColor>().Launch(size);
                        break;
                }
            }
        }
    }
}
