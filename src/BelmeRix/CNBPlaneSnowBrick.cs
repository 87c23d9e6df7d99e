/*
 * Sets up a plane brick whose refresh action blanks the number text and turns off colour changes
 * and number display, leaving canAttack as it is.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneSnowBrick : CNBPlaneBrick
    {
        private void Awake()
        {
            base.Awake();
            doRefreshBrickUI = () =>
            {
                _numberText.text = string.Empty;
                canChangeBrickColor = false;
                canShowBrickText = false;
            };
        }
    }
}
