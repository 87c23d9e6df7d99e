/*
 * Spawns pooled particle effects for brick splits, bullet hits, brick falls and bomb tools under
 * this transform. It also replays a single assigned explosion object for the plane boom.
 */
using CNBData;
using CNBRoot;
using GiftClient;
using UnityEngine;
using UnityEngine.UI;
using CNBView;

namespace BelmeRix
{
    /// <summary>
    /// 游戏效果播放点击的类，为一些个事件触发和播放特效
    /// </summary>
    public class CNBEffectLauncher : MonoSingleton<CNBEffectLauncher>
    {
        /// <summary>
        /// One explosion object is shared by every call; each call moves it and plays it again
        /// instead of spawning a copy.
        /// </summary>
        [SerializeField]
        private GameObject planeBoomSingle;

        /// <summary>
        /// 砖块分裂的特效
        /// </summary>
        /// <param name="position">爆炸点的坐标位置</param>
        /// <param name="size">砖块尺寸</param>
        public void LaunchBrickSplitEffect(Vector3 position, CNBBrickBase.CNBBrickSize size)
        {
            // Picks a contrasting effect: a black map background gets the white split effect, and
            // any other background gets the black one.
            if (CNBSkinManager.Instance.BGIsBlack(CNBDataMananger.Instance.CurrentMapSkinID))
            {
                GameObject effect = TrashMan.spawn(BelmeRixViewConst.BrickSplitWhiteEffect, position);
                effect.transform.SetParent(this.transform, false);
                effect.GetComponent<CNBBrickSplitBlackWhiteEffect>().Launch(size);
            }
            else
            {
                GameObject effect = TrashMan.spawn(BelmeRixViewConst.BrickSplitBlackEffect, position);
                effect.transform.SetParent(this.transform, false);
                effect.GetComponent<CNBBrickSplitBlackWhiteEffect>().Launch(size);
            }
            
        }
        /// <summary>
        /// 棒棒糖子弹击中目标出现的特效
        /// </summary>
        /// <param name="hitPosition">子弹碰撞的点</param>
        /// <param name="brickPosition">砖块的坐标</param>
        /// <param name="size">砖块的尺寸</param>
        /// <param name="color">棒棒糖的颜色</param>
        public void LaunchBulletHitBrickEffect(Vector3 hitPosition, Vector3 brickPosition, CNBBrickBase.CNBBrickSize size, Color color)
        {
            // Unlike the throttled version in CNBBulletHitBrickEffectLauncher, this spawns an
            // effect on every call, placed at the brick position.
            GameObject effect = TrashMan.spawn(BelmeRixViewConst.BulletHitBrickEffect, brickPosition);
            effect.transform.SetParent(this.transform, false);
            Vector3 dir = (hitPosition + Vector3.down*420 - brickPosition).normalized;
            // Same angle rule as there: the direction runs from the brick to the hit point shifted
            // 420 units down, and leftward directions are moved past -90 degrees.
            float angle = Mathf.Atan(dir.y / dir.x) / Mathf.PI * 180;
            if (dir.x < 0)
            {
                angle = angle - 180;
            }
            effect.transform.Rotate(Vector3.forward * (angle - 45));
            effect.GetComponent<CNBBulletHitBrickEffect>().Launch(color, size);
        }

        //从发生位置直接掉落到地面上
        public void LaunchBrickFallToTheGroundEffect(Vector3 position, CNBBrickBase.CNBBrickSize size)
        {
            GameObject brickFallEffect = TrashMan.spawn(BelmeRixViewConst.BrickFallEffect, position);
            brickFallEffect.transform.SetParent(this.transform, false);
            brickFallEffect.GetComponent<CNBBrickFallEffect>().Launch(size);
        }

        public void LaunchBombToolEffect(Vector3 position)
        {
            GameObject effect = TrashMan.spawn(BelmeRixViewConst.BombToolEffect, position);
            effect.transform.SetParent(this.transform, false);
            effect.GetComponent<ParticleSystem>().Play();
        }


        public void LaunchPlaneBoomEffect(Vector3 position)
        {
            planeBoomSingle.transform.position = position;
            planeBoomSingle.GetComponent<ParticleSystem>().Play();
        }
    }
}
