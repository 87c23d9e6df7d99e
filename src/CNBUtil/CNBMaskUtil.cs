/*
 * Keeps a single full-screen mask that is created on first use, survives scene loads, and is
 * switched on and off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CNBUtil
{
    public static class CNBMaskUtil
    {
        private static GameObject _mask;

        public static void ShowMask()
        {
            if (!_mask)
            {
                _mask = new GameObject("CNBMask");
                Object.DontDestroyOnLoad(_mask);
                // The highest sort order, above CNBTransitionMask.
                _mask.AddComponent<Canvas>().sortingOrder = short.MaxValue;
                // Fully transparent, so the mask hides nothing.
                _mask.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            }
            _mask.SetActive(true);
        }

        public static void CloseMask()
        {
            if (_mask)
            {
                _mask.SetActive(false);
            }
        }
    }
}
