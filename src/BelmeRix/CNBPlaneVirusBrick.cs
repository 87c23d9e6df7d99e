/*
 * Sets up a plane brick whose refresh action triples its number, e.g. 10 to 30, turns off colour
 * change, shows the score and sets the number colour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneVirusBrick : CNBPlaneBrick
    {
        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                _curNumber = _curNumber * 3f;
                canChangeBrickColor = false;
                ShowBrickScore();
                ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
            };
        }
    }
}
