using BelmeRix;
using CNBData;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    /// <summary>
    /// The in-game bar: score, the level's coins and the level progress, refreshed by the game's
    /// notifications, the running boosts and the pause button. Every start of a round opens it, so
    /// it also builds the plane for the round.
    /// </summary>
    public class CNBScoreView : MonoBehaviour
    {
        [SerializeField]
        Text score;

        [SerializeField]
        Text coin;

        [SerializeField]
        Image process;

        [SerializeField]
        Transform status;

        [SerializeField]
        BelmeRixPauseWidget pause;

        void Awake()
        {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
            MonoSingleton<BelmeRixController>.Instance.OnGameStatusChange += OnGameStatusChange;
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
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
            MonoSingleton<BelmeRixController>.Instance.OnGameStatusChange -= OnGameStatusChange;
            // The boost widgets go with the bar.
            MonoSingleton<BelmeRixData>.Instance.doubleFunctionTypeList.Clear();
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

        /// <summary>
        /// A boost not shown yet gets its widget, which removes itself when the boost ends.
        /// </summary>
        void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            if (!MonoSingleton<BelmeRixData>.Instance.doubleFunctionTypeList.Contains(type))
            {
                MonoSingleton<BelmeRixData>.Instance.doubleFunctionTypeList.Add(type);
                GameObject widget = AssetUtils.AddViewByPrefab(AssetUtils.GetGame("CNBStatusPlaneWidget"), status.gameObject);
                ((RectTransform)widget.transform).anchoredPosition = new Vector2((status.childCount - 1) * 120f, 0f);
                widget.GetComponent<CNBStatusPlaneWidget>().Init(type, time);
            }
        }

        void OnGameStatusChange(BelmeRixStatus old, BelmeRixStatus now)
        {
            if (now == BelmeRixStatus.Gaming)
            {
                pause.GameStatuIsGaming();
            }
            else
            {
                pause.GameStatuIsOther();
            }
        }

        public void OnScoreCoinNumChange()
        {
            coin.text = CNBDataMananger.Instance.NumberFormat(MonoSingleton<BelmeRixController>.Instance.CurCoin);
        }
    }
}
