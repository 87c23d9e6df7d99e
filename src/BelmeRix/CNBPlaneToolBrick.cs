/*
 * Sets up a plane brick whose refresh action shows the score, turns on the object stored under the
 * OutSide key and SubBrick itself, and starts an endless spin of SubBrick at one turn per second.
 * It then loads sprites named after the brick type and recolours the brick and its number.
 */
using static CNBRoot.CNBBrickBase;
using CNBUtil;
using DG.Tweening;
using UnityEngine;

namespace BelmeRix
{
    public class CNBPlaneToolBrick : CNBPlaneBrick
    {
        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                ShowBrickScore();
                _allObjects["OutSide"].SetActive(true);
                SubBrick.SetActive(true);
                // The rotation is relative, so the spin carries on from wherever SubBrick already
                // points.
                SubBrick.transform.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.LocalAxisAdd)
                         .SetEase(Ease.Linear).SetLoops(-1);
                _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_base");
                _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_shadow{(CurBrickInfo.BrickType == CNBBrickType.Ball ? "_old" : string.Empty)}");
                RefreshBrickColor(false);
                ChangeNumberColor(
                    BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
            };
        }
    }
}
