using CNBData;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    /// <summary>
    /// The settings popup: its toggle shows whether the game vibrates and sets it.
    /// </summary>
    public class CNBSettingView : MonoBehaviour
    {
        [SerializeField]
        private Toggle vibrate;

        void Start()
        {
            vibrate.isOn = CNBDataMananger.Instance.VibrateStatu;
            vibrate.onValueChanged.AddListener(on => CNBDataMananger.Instance.VibrateStatu = on);
        }
    }
}
