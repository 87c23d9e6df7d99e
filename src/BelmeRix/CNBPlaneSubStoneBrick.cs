/*
 * Sets up a plane brick that cannot be attacked and shows no number or colour change. Each refresh
 * picks one of the shadow sprites numbered 1 to 4 at random, since integer Random.Range leaves out
 * its upper bound of 5.
 */
using static CNBRoot.CNBBrickBase;
using CNBUtil;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneSubStoneBrick : CNBPlaneBrick
    {
        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                _numberText.text = string.Empty;
                canChangeBrickColor = false;
                canAttack = false;
                canShowBrickText = false;
                _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    $"cnb_plane_ball_substore_{Random.Range(1,5)}");
            };
        }
    }
}
