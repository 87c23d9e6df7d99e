/*
 * Sets up a plane brick that cannot be attacked: its refresh action blanks the number text and
 * turns off colour changes, attack and number display.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneStoneBrick : CNBPlaneBrick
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
            };
        }
    }
}
