using TalreTia;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRoot
{
    /// <summary>
    /// Diamond and coin store; the back button closes it behind the transition mask.
    /// </summary>
    public class CNBDiamondStoreView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform content;

        [SerializeField]
        private RectTransform coinView;

        [SerializeField]
        private Button back;

        void Awake()
        {
            back.onClick.AddListener(() => MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
            {
                Singleton<CNBTopWindow>.Instance.CloseView("StoreView/CNBDiamondStoreView");
            }));
        }

        /// <summary>
        /// Scrolls the store so the coin section is at the top.
        /// </summary>
        public void MoveToCoinView()
        {
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, -coinView.anchoredPosition.y);
        }
    }
}
