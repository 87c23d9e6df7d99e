using UnityEngine;

namespace CNBRoot
{
    /// <summary>
    /// A game mode that CNBBrickLauncher hands its brick waves to.
    /// </summary>
    public abstract class BelmeRixModeBase : MonoBehaviour
    {
        public abstract void Init();

        public abstract void StartLaunch();

        public abstract void ReStartLaunch();

        public abstract void StopLaunch();

        public abstract void AfterSmallBricksCrash();

        public abstract void AfterBigBricksCrash(CNBBrickBase cnbBrick, Vector3 position);

        public abstract void ClearScene();

        public abstract void ClearSceneInDistance(Vector3 position);
    }
}
