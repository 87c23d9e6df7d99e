/*
 * Takes a landing-dust effect from the TrashMan pool, parents it under this singleton and starts
 * it for the given ball size.
 */
using UnityEngine;

namespace BelmeRix
{
    public class CNBBrickFallToTheGroundEffectLauncher : MonoSingleton<CNBBrickFallToTheGroundEffectLauncher>
    {
        public void LaunchBrickFallToTheGroundEffect(Vector3 position, CNBRoot.CNBBrickBase.CNBBrickSize size)
        {
            var go = TrashMan.spawn(BelmeRixViewConst.BrickFallEffect, position);
            // Passing false keeps the spawned object's local values, so the position the caller
            // passes is used relative to this launcher.
            go.transform.SetParent(transform, false);
            go.GetComponent<CNBBrickFallEffect>().Launch(size);
        }
    }
}
