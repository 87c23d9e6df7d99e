using BelmeRix;
using CNBView;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRoot
{
    /// <summary>
    /// Shows a bullet or map skin whose fire-speed condition is met; its button claims the skin and
    /// closes the view.
    /// </summary>
    public class CNBUnlockMapView : MonoBehaviour
    {
        [SerializeField]
        private Text skinName;

        [SerializeField]
        private Button getBtn;

        private CNBSkinManager.SkinConditionModel _skin;

        void Awake()
        {
            getBtn.onClick.AddListener(() =>
            {
                Singleton<CNBSkinManager>.Instance.AddUnlockedSkinName(_skin.ID);
                WindowManager.CloseView("CNBUnlockMapView");
            });
        }

        public void initData(CNBSkinManager.SkinConditionModel skin)
        {
            _skin = skin;
            skinName.text = skin.Name;
        }
    }
}
