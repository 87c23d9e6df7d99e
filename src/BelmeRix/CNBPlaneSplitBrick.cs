/*
 * Sets up a plane brick whose refresh action shows the score, loads base and shadow sprites named
 * from the lowercase brick type, recolours the brick and sets the number colour. Its number, size
 * and collider are left as they are.
 */
using static CNBRoot.CNBBrickBase;
using CNBUtil;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneSplitBrick : CNBPlaneBrick
    {
        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                ShowBrickScore();
                _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_base");
                // Only Ball bricks add the extra suffix to the shadow sprite name.
                _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_shadow{(CurBrickInfo.BrickType == CNBBrickType.Ball ? "_old" : string.Empty)}");
                RefreshBrickColor(false);
                ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
            };
        }
    }
}
