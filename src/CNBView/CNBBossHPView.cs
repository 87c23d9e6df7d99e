using BelmeRix;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    /// <summary>
    /// The boss's health bar: shown full when the boss arrives, then the share of health left.
    /// </summary>
    public class CNBBossHPView : MonoBehaviour
    {
        [SerializeField]
        GameObject hpBar;

        [SerializeField]
        Image hp;

        void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnBossRealShow);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnBossHPChange);
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnBossRealShow);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnBossHPChange);
        }

        public void OnBossRealShow()
        {
            hp.fillAmount = 1f;
            hpBar.SetActive(true);
        }

        public void OnBossHPChange(NotificationCenter.Notification notification)
        {
            hp.fillAmount = Mathf.Max((float)notification.data["ShowHP"], 0f);
        }
    }
}
