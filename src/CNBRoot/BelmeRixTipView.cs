using System;
using BelmeRix;
using CNBUtil;
using UnityEngine;
using UnityEngine.UI;

namespace CNBRoot
{
    /// <summary>
    /// A banner ("WAVE 1/3", "VICTORY") that closes itself after the given time and then calls back.
    /// </summary>
    public class BelmeRixTipView : MonoBehaviour
    {
        [SerializeField]
        private Text tip;

        [SerializeField]
        private GameObject finalMark;

        public void Init(string text, float time, bool isFinal, Action onClose)
        {
            tip.text = text;
            finalMark.SetActive(isFinal);
            StartCoroutine(CNBCoroutineUtil.DelayAction(time, () =>
            {
                WindowManager.CloseView("BelmeRixTipView");
                if (onClose != null)
                {
                    onClose();
                }
            }));
        }
    }
}
