using BelmeRix;
using CNBData;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    /// <summary>
    /// The in-game bar: score, the level's coins and the level progress, refreshed by the game's
    /// notifications. Every start of a round opens it, so it also builds the plane for the round.
    /// </summary>
    public class CNBScoreView : MonoBehaviour
    {
        [SerializeField]
        Text score;

        [SerializeField]
        Text coin;

        [SerializeField]
        Image process;

        void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnGamingScoreChange);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnUpGradeProcessChange);
            NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnScoreCoinNumChange);
        }

        void Start()
        {
            MonoSingleton<CNBGunCarriage>.Instance.CreatGamePlane();
            OnGamingScoreChange();
            OnUpGradeProcessChange();
            OnScoreCoinNumChange();
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnGamingScoreChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnUpGradeProcessChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnScoreCoinNumChange);
        }

        public void OnGamingScoreChange()
        {
            score.text = CNBDataMananger.Instance.NumberFormat((int)MonoSingleton<BelmeRixController>.Instance.CurScore);
        }

        public void OnUpGradeProcessChange()
        {
            process.fillAmount = MonoSingleton<BelmeRixController>.Instance.CurUpGradeProcess;
        }

        public void OnScoreCoinNumChange()
        {
            coin.text = CNBDataMananger.Instance.NumberFormat(MonoSingleton<BelmeRixController>.Instance.CurCoin);
        }
    }
}
