using BelmeRix;
using TalreTia;
using UnityEngine;

namespace CNBView
{
    /// <summary>
    /// Opens the revive offer when the round waits for a revival, and the result view in place of the
    /// round's views when it is over.
    /// </summary>
    public class CNBGameOverWidget : MonoBehaviour
    {
        void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnGameContinue);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnGameOver);
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnGameContinue);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnGameOver);
        }

        public void OnGameContinue(NotificationCenter.Notification notification)
        {
            // Two bricks hitting the plane together end the round twice; the offer is made once.
            if (!Singleton<CNBTopWindow>.Instance.CheckView("CNBContinueView"))
            {
                int revivalTimes = (int)notification.data[BelmeRixController.CNBRevivalTimes];
                Singleton<CNBTopWindow>.Instance.ShowView("CNBContinueView").GetComponent<CNBContinueView>().InitUI(revivalTimes);
            }
        }

        public void OnGameOver()
        {
            WindowManager.CloseView("CNBScoreView");
            WindowManager.CloseWindow("CNBBossHPView");
            WindowManager.ShowView("BelmeRixResultView", 10);
        }
    }
}
