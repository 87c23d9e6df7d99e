using UnityEngine;
using UnityEngine.UI;
using FennoTro;
namespace CNBView
{
    /// <summary>
    /// The loading screen's no-network prompt: its retry button dismisses it, and the loading view
    /// runs the setup again once the mask has hidden.
    /// </summary>
    public class CNBNoNetworkView : TalreTiaBase
    {
        [SerializeField]
        Button retry;

        void Awake()
        {
            OnAwake();
            retry.onClick.AddListener(Dismiss);
        }

        void OnEnable()
        {
            OnStart();
        }
    }
}
