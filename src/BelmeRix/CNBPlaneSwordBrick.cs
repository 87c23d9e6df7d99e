/*
 * Sets up a plane brick whose refresh action shows the score, loads base and shadow sprites named
 * from the brick type and recolours the brick and its number. It then sets the body to 100 by 100
 * and starts an endless spin of SubBrick at one turn per second. The spin is added to SubBrick's
 * current angle on each loop.
 */
using static CNBRoot.CNBBrickBase;
using CNBUtil;
using DG.Tweening;
using UnityEngine;

namespace BelmeRix
{
    public class CNBPlaneSwordBrick : CNBPlaneBrick
    {
        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                ShowBrickScore();
                _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_base");
                _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_shadow{(CurBrickInfo.BrickType == CNBBrickType.Ball ? "_old" : string.Empty)}");
                RefreshBrickColor(false);
                ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
                GetComponent<RectTransform>().sizeDelta = Vector2.one * 100;
                SubBrick.transform.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.LocalAxisAdd)
                         .SetEase(Ease.Linear).SetLoops(-1);
            };
        }
    }
}
