/*
 * Builds a scrolling level map from four repeating item prefabs, where each run of four list items
 * covers 30 levels. The items start at in-run offsets 1, 9, 17 and 24. PNBMapView feeds items to a
 * LoopListView2 and scrolls to the player's level. PNBMapItemBase fills its level slots and
 * progress bars. Each PNBMapSingleLevel picks its look and clickability by comparing its number
 * with BelmeRixData.GameLevel. When animation is requested, the current level is first drawn as
 * locked with an empty bar. The bar then fills and the level switches to its ongoing look. The
 * ongoing level reports scrolling on or off screen through NotificationCenter, and the view uses
 * that to toggle its back-to-current button.
 */
using BelmeRix;
using SuperScrollView;
using System;
using System.Collections;
using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace PNBViewMap
{
    /// <summary>
    /// <para>关卡地图条目，2*2</para>
    /// <para>代表范围是30关</para>
    /// <para>30不是5、3、2、6的最小公倍数，但是1-20关每５关是一个Boss关，且每10个一个大块，所以可以一个Item显示30个小格子</para>
    /// </summary>
    public class PNBMapItemBase : MonoBehaviour
    {
        /// <summary>
        /// Parallel arrays: slot i's level uses the progress bar at the same index, so both arrays
        /// need at least as many entries.
        /// </summary>
        [SerializeField] private PNBMapSingleLevel[] _levelObjs;
        [SerializeField] private PNBMapProgress[] _progressObjs;
        private PNBMapSingleLevel _curAniLevelObj;
        private PNBMapProgress _curAniProgressObj;

        /// <summary>
        /// Set once this item has played its unlock animation. Later refreshes of the same instance
        /// then draw the final state directly.
        /// </summary>
        private bool _hasShowAnimation;

        /// <summary>
        /// 刷新界面
        /// </summary>
        /// <param name="minLevelInCurItem">当前item中最小的关卡数</param>
        /// <param name="levelMax">最大关卡数</param>
        /// <param name="needShowAnimation">是否需要显示动画</param>
        /// <param name="OnClickLevelBtn">进入关卡后执行的回调</param>
        public void RefreshUI(int minLevelInCurItem, int levelMax, bool needShowAnimation, Action OnClickLevelBtn)
        {
            // Caps the slots used at the levels that exist. With levelMax 20 and a first level of
            // 17, 4 levels remain. If the item has 7 slots, slots 4 to 6 are hidden.
            int levelsLeft = levelMax + 1 - minLevelInCurItem;
            int slotCount = _levelObjs.Length;
            int count = levelsLeft < slotCount ? levelsLeft : slotCount;
            if (_hasShowAnimation)
            {
                needShowAnimation = false;
            }
            for (int index = 0; index < slotCount; index++)
            {
                if (count > index)
                {
                    int levelNum = minLevelInCurItem + index;
                    var levelObj = _levelObjs[index];
                    var progressImg = _progressObjs[index];
                    levelObj.SetLevelStatus(levelNum, needShowAnimation, OnClickLevelBtn);
                    levelObj.gameObject.SetActive(true);
                    progressImg.SetProgressOnOrOff(levelNum, needShowAnimation);
                    progressImg.gameObject.SetActive(true);
                    // Remembers the slot holding the player's current level as the animation
                    // target.
                    if (levelNum == MonoSingleton<BelmeRixData>.Instance.GameLevel)
                    {
                        _curAniLevelObj = levelObj;
                        _curAniProgressObj = progressImg;
                    }
                }
                else
                {
                    _progressObjs[index].gameObject.SetActive(false);
                    _levelObjs[index].gameObject.SetActive(false);
                }
            }
            // The bar before the item's first slot is hidden only for the item that starts at
            // level 1. This overrides whatever the loop set for slot 0.
            _progressObjs[0].gameObject.SetActive(minLevelInCurItem != 1);
            // The animation plays only if this refresh contained the current level. While the
            // animation runs, the mask is shown, and the completion callback closes it before the
            // level turns ongoing.
            if (needShowAnimation && _curAniLevelObj != null && _curAniProgressObj)
            {
                _hasShowAnimation = true;
                CNBUtil.CNBMaskUtil.ShowMask();
                _curAniProgressObj.DoProgressAnimation(() =>
                {
                    CNBUtil.CNBMaskUtil.CloseMask();
                    _curAniLevelObj.ShowAnimation();
                });
            }
        }
    }

    /// <summary>
    /// <para>地图进度条</para>
    /// </summary>
    public class PNBMapProgress : MonoBehaviour
    {
        [SerializeField] private Image _progressImg;

        /// <summary>
        /// 执行进度条动画
        /// </summary>
        /// <param name="afterAction">进度条动画执行完毕后执行的回调</param>
        public void DoProgressAnimation(Action afterAction)
        {
            // Fills the bar linearly from its current amount to full over 0.5 s, after a 0.3 s
            // delay, and then runs afterAction.
            _progressImg.DOFillAmount(1, 0.5f).OnComplete(() =>
            {
                afterAction?.Invoke();
            }).SetEase(Ease.Linear).SetDelay(0.3f).SetAutoKill();
        }

        /// <summary>
        /// <remarks>当需要显示动画的时候，这么控制好看点</remarks>
        /// </summary>
        /// <param name="levelNum"></param>
        /// <param name="needShowAnimation"></param>
        public void SetProgressOnOrOff(int levelNum, bool needShowAnimation)
        {
            // With animation, the current level's bar starts empty so DoProgressAnimation can fill
            // it. Without animation, it is full at once. For example, with GameLevel 12, level
            // 12's bar gets 0 in the first case and 1 in the second.
            if (needShowAnimation)
            {
                _progressImg.fillAmount = levelNum < MonoSingleton<BelmeRixData>.Instance.GameLevel ? 1 : 0;
            }
            else
            {
                _progressImg.fillAmount = levelNum <= MonoSingleton<BelmeRixData>.Instance.GameLevel ? 1 : 0;
            }
        }
    }

    /// <summary>
    /// <para>地图内关卡数的类别</para>
    /// </summary>
    public class PNBMapSingleLevel : MonoBehaviour
    {
        [SerializeField] private Text _levelNumText;

        private Image _curObjImg;
        private Button _curObjBtn;

        /// <summary>
        /// _isVisible starts false, so the first on-screen frame of the ongoing level posts a
        /// visible notice.
        /// </summary>
        private bool _isBoss;
        private bool _isOngoing;
        private bool _isVisible;

        /// <summary>
        /// 普通关卡光效
        /// </summary>
        private GameObject _normalEffect;
        /// <summary>
        /// 紫色Boss关卡光效
        /// </summary>
        private GameObject _bossEffect;

        private const string PNBMapBossLevelOngoingSprName = "pnb_map_boss_level_ongoing";
        private const string PNBMapBossLevelLockSprName = "pnb_map_boss_level_lock";
        private const string PNBMapBossLevelPassingSprName = "pnb_map_boss_level_passing";

        private const string PNBMapNormalLevelPassingSprName = "pnb_map_normal_level_passing";
        private const string PNBMapNormalLevelLockSprName = "pnb_map_normal_level_lock";

        private void Awake()
        {
            // Each level builds its own normal and boss effect instances once, both hidden until
            // SetLevelStatus or ShowAnimation turns one on.
            _normalEffect = Instantiate(AssetUtils.GetParticle("Map/PNBMapNorLevelEffect"), transform);
            _bossEffect = Instantiate(AssetUtils.GetParticle("Map/PNBMapBossLevelEffect"), transform);
            _normalEffect.SetActive(false);
            _bossEffect.SetActive(false);
        }

        /// <summary>
        /// 设置关卡状态
        /// </summary>
        /// <param name="levelNum">关卡数</param>
        /// <param name="needShowAnimation">是否需要播放动画，如果不需要，直接设置为应该在的状态</param>
        /// <param name="OnClickLevelBtn">如果进入关卡后执行的回调</param>
        public void SetLevelStatus(int levelNum, bool needShowAnimation, Action OnClickLevelBtn)
        {
            // Every 5th level (5, 10, 15, ...) is a boss level, drawn with a boss sprite and no
            // number text.
            _isBoss = levelNum % 5 == 0;
            _curObjImg = GetComponent<Image>();
            _curObjBtn = GetComponent<Button>();
            // When animation is pending, the current level is not yet ongoing and counts as not
            // passed. It gets the locked look until ShowAnimation runs.
            _isOngoing = !needShowAnimation && levelNum == MonoSingleton<BelmeRixData>.Instance.GameLevel;
            bool isPassed = levelNum < MonoSingleton<BelmeRixData>.Instance.GameLevel;

            _normalEffect.SetActive(_isOngoing && !_isBoss);
            _bossEffect.SetActive(_isOngoing && _isBoss);

            if (_isBoss)
            {
                if (_isOngoing)
                {
                    _curObjImg.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Map", PNBMapBossLevelOngoingSprName);
                }
                else if (isPassed)
                {
                    _curObjImg.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Map", PNBMapBossLevelPassingSprName);
                }
                else
                {
                    _curObjImg.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Map", PNBMapBossLevelLockSprName);
                }
                _levelNumText.gameObject.SetActive(false);
            }
            else
            {
                // The outline is turned off first and enabled again only for the ongoing level. A
                // reused slot therefore drops an outline left from an earlier state.
                _levelNumText.GetComponent<Outline>().enabled = false;
                if (_isOngoing)
                {
                    _curObjImg.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Map", PNBMapNormalLevelPassingSprName);
                    _levelNumText.color = ColorUtil.HexToColor("#ffdc35");
                    _levelNumText.GetComponent<Outline>().enabled = true;
                }
                else if (isPassed)
                {
                    _curObjImg.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Map", PNBMapNormalLevelPassingSprName);
                    _levelNumText.color = ColorUtil.HexToColor("#26fdfe");
                }
                else
                {
                    _curObjImg.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Map", PNBMapNormalLevelLockSprName);
                    _levelNumText.color = ColorUtil.HexToColor("#7f7f7f");
                }
                _levelNumText.text = levelNum.ToString();
                _levelNumText.gameObject.SetActive(true);
            }
            _curObjImg.SetNativeSize();
            // Clearing old listeners matters because list items are reused for other level
            // numbers. Without it, a click could fire the handlers of several levels.
            _curObjBtn.onClick.RemoveAllListeners();
            _curObjBtn.onClick.AddListener(() => { OnClickBtn(levelNum, OnClickLevelBtn); });
            // Locked levels cannot be clicked. Only the current and earlier levels can be clicked.
            _curObjBtn.interactable = _isOngoing | isPassed;
        }

        public void ShowAnimation()
        {
            if (_isBoss)
            {
                _curObjImg.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Map", PNBMapBossLevelOngoingSprName);
                _bossEffect.SetActive(true);
            }
            else
            {
                _curObjImg.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Map", PNBMapNormalLevelPassingSprName);
                _levelNumText.color = ColorUtil.HexToColor("#ffdc35");
                _levelNumText.GetComponent<Outline>().enabled = true;
                _normalEffect.SetActive(true);
            }
            // Setting _isOngoing here also starts the visibility tracking in Update for this
            // level.
            _isOngoing = true;
            _curObjBtn.interactable = true;
        }

        private void OnClickBtn(int levelNum, Action OnClickLevelBtn)
        {
            // With too little vitality, the energy store view opens with its sorting raised to
            // order 24 and the level is not entered.
            if (Singleton<CNBDataMananger>.Instance.Vitality < BelmeRixController.PNBEachGameNeedEnergy)
            {
                GameObject tagetObj = TalreTia.CNBTopWindow.Instance.ShowView("PNBEnergyStoreView");
                tagetObj.GetComponent<Canvas>().overrideSorting = true;
                tagetObj.GetComponent<Canvas>().sortingOrder = 24;
                return;
            }

            // The rest runs inside the transition mask. It asks the main tab to show, closes the
            // map view, and stores the chosen level on the controller. A given OnClickLevelBtn
            // then replaces the default notices for the user package and OnEnterGame.
            MonoSingleton<CNBRoot.CNBTransitionMask>.Instance.PlayOnce(
                () =>
                {
                    Hashtable hs = new Hashtable();
                    hs.Add("show", true);
                    NotificationCenter.DefaultCenter.PostNotification(this, "OnMainTabHide", hs);
                    TalreTia.CNBNormalWindow.Instance.CloseView("Map/PNBMapView");

                    MonoSingleton<BelmeRix.BelmeRixController>.Instance.CurrentGameLevel = levelNum;
                    if (OnClickLevelBtn != null)
                    {
                        OnClickLevelBtn();
                    }
                    else
                    {
                        Hashtable hs2 = new Hashtable()
                        {
                            { "isShowCoin", true },
                            { "isShow", true }
                        };
                        NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hs2);
                        NotificationCenter.DefaultCenter.PostNotification(this, "OnEnterGame");
                    }
                }, null);
        }

        private void Update()
        {
            if (_isOngoing)
            {
                // Works in viewport space, where 0 to 1 is on screen. The margins of 0.05 beyond
                // either edge keep a level at the border from switching state on small moves.
                Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);
                // A notice is posted only when the visible state changes, not on every frame.
                // CurLevelIsDown tells the view which way the hidden level lies.
                if (screenPos.y < -0.05f)
                {
                    if (_isVisible)
                    {
                        _isVisible = false;
                        Hashtable hs = new Hashtable()
                        {
                            { "OnCurLevelIsVisible", false },
                            { "CurLevelIsDown", true }
                        };
                        NotificationCenter.DefaultCenter.PostNotification(this, "OnCurMapLevelIsVisible", hs);
                    }
                }
                else if (screenPos.y > 1.05f)
                {
                    if (_isVisible)
                    {
                        _isVisible = false;
                        Hashtable hs = new Hashtable()
                        {
                            { "OnCurLevelIsVisible", false },
                            { "CurLevelIsDown", false }
                        };
                        NotificationCenter.DefaultCenter.PostNotification(this, "OnCurMapLevelIsVisible", hs);
                    }
                }
                else if (!_isVisible)
                {
                    _isVisible = true;
                    Hashtable hs = new Hashtable()
                    {
                        { "OnCurLevelIsVisible", true }
                    };
                    NotificationCenter.DefaultCenter.PostNotification(this, "OnCurMapLevelIsVisible", hs);
                }
            }
        }
    } 

    /// <summary>
    /// 关卡地图界面
    /// </summary>
    public class PNBMapView : MonoBehaviour
    {
        #region 关卡地图管理
        /// <summary>
        /// Keys read from the hashtables that PNBMapSingleLevel posts. Their text must stay the
        /// same as the literals used there.
        /// </summary>
        public const string OnCurLevelIsVisible = "OnCurLevelIsVisible";
        public const string CurLevelIsDown = "CurLevelIsDown";

        /// <summary>
        /// 返回主界面按钮
        /// </summary>
        [SerializeField] private Button _backBtn;
        /// <summary>
        /// 返回当前关卡的关卡编辑按钮
        /// </summary>
        [SerializeField] private Button _backToCurBtn;

        [SerializeField] private LoopListView2 _loopListView;

        [SerializeField] private Sprite _upToCurSprite;
        [SerializeField] private Sprite _downToCurSprite;

        /// <summary>
        /// 点击主界面按钮后触发的位置
        /// </summary>
        public Action OnClickBackBtn;
        /// <summary>
        /// 进入关卡后触发的位置
        /// </summary>
        public Action OnClickLevelBtn;

        private bool _needShowAnimation;

        private bool _hasCallInitView;

        private int _levelCount;

        private void Start()
        {
            // The observer name matches the handler method OnCurMapLevelIsVisible, which receives
            // the notices from the level slots.
            NotificationCenter.DefaultCenter.AddObserver(this, "OnCurMapLevelIsVisible");
            // Posted without data on open. The exit and level-entry paths post the same name with
            // show set to true.
            NotificationCenter.DefaultCenter.PostNotification(this, "OnMainTabHide");

            _backBtn.onClick.AddListener(() =>
            {
                OnExitMapView();
                OnClickBackBtn?.Invoke();
            });
            _backToCurBtn.onClick.AddListener(MoveItemToCurGameLevel);
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnCurMapLevelIsVisible");
        }

        /// <summary>
        /// 点击了退出按钮或者是点击了主页的按钮，退出地图界面
        /// </summary>
        void OnExitMapView()
        {
            MonoSingleton<CNBRoot.CNBTransitionMask>.Instance.PlayOnce(() =>
            {
                Hashtable hs = new Hashtable()
                {
                    { "isShowCoin", true },
                    { "isShow", true }
                };
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUserPackageShowStateChange, hs);
                TalreTia.CNBNormalWindow.Instance.CloseView("Map/PNBMapView");
                Hashtable ht = new Hashtable();
                ht.Add("show", true);
                NotificationCenter.DefaultCenter.PostNotification(this, "OnMainTabHide", ht);
            }, null);
        }

        /// <summary>
        /// 地图初始化
        /// </summary>
        /// <param name="needShowAnimation">是否需要显示动画</param>
        public void InitMap(bool needShowAnimation = false)
        {
            // The level total is the number of entries in the brick-count table. The map shows
            // levels 1 up to that count.
            _levelCount = BelmeRixDataSetting.LevelBrickCountControllDic.Count;
            int count = CountInitItemNum(_levelCount);

            if (_levelCount < 1)
            {
                return;
            }

            _needShowAnimation = needShowAnimation;
            // Item count and layout come from CountInitItemNum and OnGetItemByIndex. Both use the
            // same 30-levels-per-four-items scheme.
            _loopListView.InitListView(count, OnGetItemByIndex, null);
            MoveItemToCurGameLevel();
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            // A negative index returns no item. The very first request also returns none and only
            // sets _hasCallInitView.
            if (index < 0 || !_hasCallInitView)
            {
                _hasCallInitView = true;
                return null;
            }

            LoopListViewItem2 item;
            int curIndex = index % 4;
            // For example, index 5 gives prefab 1 and a run base of 30, so the item starts at 30+9
            // = 39 and covers 39 to 46.
            int minLevelInCurItem = index/4*30;

            switch (curIndex)
            {
                case 0:
                    item = listView.NewListViewItem("PNBMapItem1");
                    item.GetComponent<PNBMapItemBase>().RefreshUI(minLevelInCurItem+1, _levelCount, _needShowAnimation, OnClickLevelBtn);
                    break;
                case 1:
                    item = listView.NewListViewItem("PNBMapItem2");
                    item.GetComponent<PNBMapItemBase>().RefreshUI(minLevelInCurItem+9, _levelCount, _needShowAnimation, OnClickLevelBtn);
                    break;
                case 2:
                    item = listView.NewListViewItem("PNBMapItem3");
                    item.GetComponent<PNBMapItemBase>().RefreshUI(minLevelInCurItem+17, _levelCount, _needShowAnimation, OnClickLevelBtn);
                    break;
                default:
                    item = listView.NewListViewItem("PNBMapItem4");
                    item.GetComponent<PNBMapItemBase>().RefreshUI(minLevelInCurItem+24, _levelCount, _needShowAnimation, OnClickLevelBtn);
                    break;
            }

            return item;
        }

        private void MoveItemToCurGameLevel()
        {
            int curLevel = MonoSingleton<BelmeRixData>.Instance.GameLevel;
            // Counted from level 1, so a multiple of 30 stays in its own loop: level 30 is 30th in
            // loop 0, in the last item.
            int curTotalLoopIndex = (curLevel - 1)/30;
            // Example: level 47 gives loop 1 and in-run position 17. That selects item 2, child 0,
            // list index 6, and an offset of (4-0)/4*700 = 700.
            int curLevelIndexInLoop = (curLevel - 1)%30 + 1;
            int curShowIndex;
            int curChildIndex;
            if (curLevelIndexInLoop < 9)
            {
                curShowIndex = 0;
                curChildIndex = curLevelIndexInLoop - 1;
            }
            else if (curLevelIndexInLoop < 17)
            {
                curShowIndex = 1;
                curChildIndex = curLevelIndexInLoop - 9;
            }
            else if (curLevelIndexInLoop < 24)
            {
                curShowIndex = 2;
                curChildIndex = curLevelIndexInLoop - 17;
            }
            else
            {
                curShowIndex = 3;
                curChildIndex = curLevelIndexInLoop - 24;
            }

            _loopListView.MovePanelToItemIndex(curTotalLoopIndex * 4 + curShowIndex, (4 - curChildIndex) / 4f * 700);
        }

        private int CountInitItemNum(int levelCount)
        {
            // Reads _levelCount rather than its parameter. Full runs of 30 add 4 items, and a
            // partial run adds items up to the one holding the last level. For example, 45 levels
            // give 4 + 2 = 6 items, and the last item's slots are trimmed to 45 by RefreshUI.
            int returnValue = _levelCount / 30 * 4;
            int cutLevelInCurLoop = _levelCount % 30;
            if (cutLevelInCurLoop == 0)
            {
                return returnValue;
            }
            if (cutLevelInCurLoop < 9)
            {
                returnValue += 1;
                return returnValue;
            }
            if (cutLevelInCurLoop < 17)
            {
                returnValue += 2;
                return returnValue;
            }
            if (cutLevelInCurLoop < 24)
            {
                returnValue += 3;
                return returnValue;
            }
            returnValue += 4;
            return returnValue;
        }

        void OnCurMapLevelIsVisible(NotificationCenter.Notification notification)
        {
            Hashtable hs = notification.data;
            if (hs != null)
            {
                if (hs.ContainsKey(CurLevelIsDown))
                {
                    // A level reported below the view gets the down sprite. Otherwise the button
                    // shows the up sprite.
                    _backToCurBtn.image.sprite = ((bool)hs[CurLevelIsDown]) ? _downToCurSprite : _upToCurSprite;
                }
                if (hs.ContainsKey(OnCurLevelIsVisible))
                {
                    // The back-to-current button is shown only while the current level is off
                    // screen.
                    _backToCurBtn.gameObject.SetActive(!(bool)(hs[OnCurLevelIsVisible]));
                }
            }
        }
        #endregion

        public static void OnBackToMain()
        {
            // Adds this run's score to the daily score, closes the result and boss views, hides
            // the gun carriage, opens the home view and resets the game.
            MonoSingleton<CNBData.CNBDailyFunctionDataManager>.Instance.DailyScore +=
                System.Convert.ToInt32(MonoSingleton<BelmeRixController>.Instance.CurScore);
            WindowManager.CloseView("CNBLevelUpResultView");
            WindowManager.CloseView("CNBScoreView");
            WindowManager.CloseWindow("CNBBossHPView");
            MonoSingleton<CNBGunCarriage>.Instance.SetGunCarriageActive(false);
            WindowManager.ShowView("HomeView/CNBHomeView", 10);
            MonoSingleton<BelmeRixController>.Instance.ResetGame();
        }
    }
}
