/*
 * Displays a plane model in a UI slot. Init widens the slot to the screen's aspect, instantiates
 * the model prefab chosen by planeID into the container and, outside the store, starts an endless
 * up-and-down bob. The OnReadyToStarGame notification, registered in Awake and removed in
 * OnDestroy, stops that bob.
 */
using BelmeRixGunCarriage;
using CNBView;
using DG.Tweening;
using UnityEngine;


namespace BelmeRix
{
    public class CNBUIPlaneItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject _planeContainer;

        public CNBGunCarriageModel Plane;

        private Tweener _planeAnimation;

        private void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnReadyToStarGame);
        }

        public void Init(string planeID, bool isInStore = false)
        {
            var rectTransform = GetComponent<RectTransform>();
            var sizeDelta = rectTransform.sizeDelta;
            // Width follows a 1920-unit reference height: a 1080x1920 screen gives a width of
            // 1080.
            sizeDelta.x = (1920f * Screen.width) / Screen.height;
            rectTransform.sizeDelta = sizeDelta;

            Plane = AssetUtils.AddViewByPrefab(AssetUtils.GetGame("GunCarriageModel/CNBGunCarriageModel" + planeID), _planeContainer, -1).GetComponent<CNBGunCarriageModel>();
            
            if (!isInStore)
            {
                // Moves to local y 50 over one second and back again, forever, ignoring
                // Time.timeScale.
                _planeAnimation = _planeContainer.transform.DOLocalMoveY(50, 1, false)   
                    .SetEase(Ease.Linear)
                    .SetUpdate(true)
                    .SetAutoKill(true)
                    .SetLoops(-1, LoopType.Yoyo);
            }
        }

        public void OnReadyToStarGame()
        {
            _planeAnimation.Kill();
        }

        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnReadyToStarGame);
        }
    }
}
