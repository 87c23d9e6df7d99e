using BelmeRix;
using CNBData;
using UnityEngine;

namespace TalreTia
{
    /// <summary>
    /// The top window layer, "Window(5)", for pop-ups over the normal views.
    /// </summary>
    public class CNBTopWindow : CNBWindowLayer<CNBTopWindow>
    {
        public CNBTopWindow() : base(5)
        {
        }

        /// <summary>
        /// Opens the swipe guide over the game; it closes itself through WindowManagerV2.CloseView(5).
        /// </summary>
        public void ShowPlayGameGuide(Vector2 gunCarriagePosition, GameObject brick, bool isLeft)
        {
            ShowView("BelmeRixGuideView").GetComponent<BelmeRixGuideView>()
                .RefreshUI(gunCarriagePosition, brick, isLeft, MonoSingleton<BelmeRixData>.Instance.GameGuideTimes);
        }
    }
}
