/*
 * Runs the base class's setup on Awake and again on every enable, and closes through Dismiss.
 */
using UnityEngine;
using UnityEngine.UI;
using FennoTro;
namespace CNBView
{
    public class CNBRateUsView : TalreTiaBase
    {
        [SerializeField]
        Button close;

        void Awake()
        {
            OnAwake();
            close.onClick.AddListener(Dismiss);
        }

        void OnEnable()
        {
            OnStart();
        }
    }
}
