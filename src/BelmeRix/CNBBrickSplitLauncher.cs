/*
 * Takes the white split effect from the TrashMan pool, places it under this launcher and starts it
 * with the ball's size and colour.
 */
using UnityEngine;
using DG.Tweening;

namespace BelmeRix
{
    public class CNBBrickSplitLauncher : MonoSingleton<CNBBrickSplitLauncher>
    {
        public void LaunchBrickSplitEffect(Vector3 position, CNBRoot.CNBBrickBase.CNBBrickSize size, string color = null)
        {
            var go = TrashMan.spawn(BelmeRixViewConst.BrickSplitWhiteEffect, position);
            go.transform.SetParent(transform, false);
            go.GetComponent<CNBBrickSplitBlackWhiteEffect>().Launch(size, color);
        }
    }
}
