/*
 * Wires the in-game pause button and shows or hides the widget through its CNBInOutAnim as the
 * game status changes.
 */
using System.Collections.Generic;
using CNBAnimation;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class BelmeRixPauseWidget : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Button _pauseBtn;
        private CNBInOutAnim container;

        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            container = GetComponent<CNBInOutAnim>();
            _pauseBtn = _allObjects["PauseBg"].GetComponent<Button>();
        }

        private void Start()
        {
            _pauseBtn.onClick.AddListener(() =>
            {
                // Skipping when CNBPauseView is already shown stops repeated taps from pausing
                // again or opening a second view.
                if (!Singleton<TalreTia.CNBTopWindow>.Instance.CheckView("CNBPauseView"))
                {
                    MonoSingleton<BelmeRixController>.Instance.GamePause();
                    Singleton<TalreTia.CNBTopWindow>.Instance.ShowView("CNBPauseView");
                }
            });
        }

        /// <summary>
        /// Both status methods only forward to Show and Dismiss on the component fetched in Awake,
        /// so neither should be called before Awake.
        /// </summary>
        public void GameStatuIsGaming()
        {
            container.Show();
        }

        public void GameStatuIsOther()
        {
            container.Dismiss();
        }
    }
}
