using System;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRoot
{
    /// <summary>
    /// Bottom buttons of the result views: map, upgrade and play, each calling the action its view set.
    /// </summary>
    public class PNBResultBottom : MonoBehaviour
    {
        public Action OnGoToMap;
        public Action OnGoToUpgrade;
        public Action OnGoToPlay;

        [SerializeField]
        private Button mapBtn;

        [SerializeField]
        private Button upgradeBtn;

        [SerializeField]
        private Button playBtn;

        void Awake()
        {
            mapBtn.onClick.AddListener(() => OnGoToMap());
            upgradeBtn.onClick.AddListener(() => OnGoToUpgrade());
            playBtn.onClick.AddListener(() => OnGoToPlay());
        }
    }
}
