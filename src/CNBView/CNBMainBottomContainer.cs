/*
 * Builds the four upgrade rows of the bottom panel (fire speed, fire power, coins, offline
 * earnings) and carries out each upgrade, either paid in coins or granted free after a rewarded
 * video. Awake creates the rows and routes their clicks to UpgradeFunction, which can also be
 * reached through the "UpgradePlaneFunction" notification. Start then asks CNBUpgradeManager
 * whether a type gets a free offer. Free offers live in two type fields, one per offer source,
 * plus the per-type consume map, and IsFreeUpgrade reads both fields so the rows, the click path
 * and RealUpgradeItem agree. After each upgrade the rows are refreshed, and a new free offer may
 * be scheduled when coins run short.
 */
namespace CNBView
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using System;
    using CNBData;
    using BelmeRix;
    using TalreTia;
    using CNBRoot;
    using CNBUtil;


    public class CNBMainBottomContainer : MonoBehaviour
    {
        /// <summary>
        /// Keys the "UpgradePlaneFunction" notification data must carry; UpgradePlaneFunction casts
        /// the type value to GameUpgradeType and the price to int, so senders must box exactly
        /// those types.
        /// </summary>
        public const string NotificationUpgradeType = "NotificationUpgradeType";
        public const string NotificationUpgradePrice = "NotificationUpgradePrice";
        private const string UpgradeItemPrePath = "HomeView/CNBMainBottomUpgradeItem";

        /// <summary>
        /// Loaded in Awake from UpgradeItemPrePath; one copy per upgrade type is instantiated under
        /// itemContent.
        /// </summary>
        private GameObject UpgradeItemPre;
        private Transform itemContent;
        /// <summary>
        /// Named objects under this view; Awake indexes "ItemContent" directly, so the lookup
        /// throws if that object is missing.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        private CNBMainBottomUpgradeItem speedUpgradeItem;
        private CNBMainBottomUpgradeItem powerUpgradeItem;
        private CNBMainBottomUpgradeItem coinsUpgradeItem;
        private CNBMainBottomUpgradeItem offlineUpgradeItem;

        /// <summary>
        /// Never reassigned in this class, so CheckTagStatu never takes its early return.
        /// </summary>
        private bool needCheckTagStatu = true;

        private bool hasClickVideo = false;//防止广告没有返回提前点击两次

        /// <summary>
        /// Decides how each type's next upgrade is consumed: Coin by default, switched to nature or
        /// after_upgrade_use_coins_several_times only when a free offer is shown with a video
        /// ready, and reset to Coin by RealUpgradeItem once that free upgrade is used.
        /// </summary>
        private Dictionary<CNBUpgradeManager.GameUpgradeType, CNBUpgradeManager.UpgradeConsumeType> _curUpgradeConsumeType
            = new Dictionary<CNBUpgradeManager.GameUpgradeType, CNBUpgradeManager.UpgradeConsumeType>()
            {
                { CNBUpgradeManager.GameUpgradeType.fire_speed, CNBUpgradeManager.UpgradeConsumeType.Coin },
                { CNBUpgradeManager.GameUpgradeType.fire_power, CNBUpgradeManager.UpgradeConsumeType.Coin },
                { CNBUpgradeManager.GameUpgradeType.coins,  CNBUpgradeManager.UpgradeConsumeType.Coin },
                { CNBUpgradeManager.GameUpgradeType.offline_earnings,  CNBUpgradeManager.UpgradeConsumeType.Coin }
            };

        //有免费升级机会的item,点击以后有免费机会的消失
        private CNBUpgradeManager.GameUpgradeType _freeUpgradeByTypeNature = CNBUpgradeManager.GameUpgradeType.none;
        //连续用金币升级同一类型的次数
        private int _continuousUpgradeCurItemByCoinsTimes = 0;
        private CNBUpgradeManager.GameUpgradeType _curType;//点击上个升级的类型,如果切换类型就从新计算连续升级的次数
        /// <summary>
        /// Setting a different type clears the consecutive coin counter, so it only counts a run of
        /// one type. Example: paid fire_speed, fire_speed, then coins gives 1, 2, then a reset to 0
        /// and the increment in UpgradeFunction makes it 1.
        /// </summary>
        private CNBUpgradeManager.GameUpgradeType CurType
        {
            get
            {
                return _curType;
            }
            set
            {
                if (value != _curType)
                {
                    _continuousUpgradeCurItemByCoinsTimes = 0;
                }
                _curType = value;
            }
        }
        /// <summary>
        /// Set by Start or by the delayed check in CheckIsUseCoinsSevealTimes, and only when a
        /// video is ready; RealUpgradeItem sets it back to none once the free upgrade is applied.
        /// </summary>
        private CNBUpgradeManager.GameUpgradeType _freeTypeByTypeByUseServralCoins = CNBUpgradeManager.GameUpgradeType.none;	//有免费机会的类型是连续升级一样的类型超过一定的次数

        /// <summary>
        /// Placement name passed to ShowVideo and to the video-status logs.
        /// </summary>
        private string _FreeUpgradeVideoShowPlace = "FreeUpgrade"; //免费升级视频广告

        /// <summary>
        /// The rows are built before Start decides the free offers, so IsFreeUpgrade is false for
        /// all four here; the CheckTagStatu call at the end of Start refreshes them. Both
        /// subscriptions made here are removed in OnDestroy.
        /// </summary>
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            UpgradeItemPre = AssetUtils.GetView(UpgradeItemPrePath);
            itemContent = _allObjects["ItemContent"].transform;

            CNBDataMananger.Instance.OnCoinChange += OnCoinsChange;
            NotificationCenter.DefaultCenter.AddObserver(this, "UpgradePlaneFunction");
            CreatItem();
        }

        // Start is called before the first frame update
        void Start()
        {
            //免费升级
            CNBUpgradeManager.GameUpgradeType nature = CNBUpgradeManager.Instance.GetVideoGameUpgradeType();
            // First offer source, the "nature" offer. The type is marked free only if a video is
            // ready; otherwise it stays a coin upgrade and only the video status is logged.
            if (nature != CNBUpgradeManager.GameUpgradeType.none)
            {
                if (CNBADShowManager.Instance.IsVideoReady())
                {
                    EventLogger.Instance.LogEvent("free_upgrade", nature.ToString(), "show");
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, true);
                    _curUpgradeConsumeType[nature] = CNBUpgradeManager.UpgradeConsumeType.nature;
                    _freeUpgradeByTypeNature = nature;
                }
                else
                {
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, false);

                    _curUpgradeConsumeType[nature] = CNBUpgradeManager.UpgradeConsumeType.Coin;
                }
            }
            else
            {
                _curUpgradeConsumeType[nature] = CNBUpgradeManager.UpgradeConsumeType.Coin;
            }

            // Second offer source, earned by repeated coin upgrades. At startup the counter is 0
            // and CurType holds the enum's default value, and the manager decides from these
            // whether any type gets the offer.
            CNBUpgradeManager.GameUpgradeType useSevralTimes = CNBUpgradeManager.Instance.CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(_continuousUpgradeCurItemByCoinsTimes, CurType);
            if (useSevralTimes != CNBUpgradeManager.GameUpgradeType.none)
            {
                if (CNBADShowManager.Instance.IsVideoReady())
                {
                    EventLogger.Instance.LogEvent("free_upgrade", useSevralTimes.ToString(), "show");
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, true);
                    _curUpgradeConsumeType[useSevralTimes] = CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times;
                    _freeTypeByTypeByUseServralCoins = useSevralTimes;
                }
                else
                {
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, false);
                    _curUpgradeConsumeType[useSevralTimes] = CNBUpgradeManager.UpgradeConsumeType.Coin;
                }
            }
            // Refreshes every row so an offer chosen above shows on its row.
            CheckTagStatu();
        }




        /// <summary>
        /// All four rows share the one prefab and the one UpgradeFunction callback; each row passes
        /// its own type and price when clicked.
        /// </summary>
        private void CreatItem()
        {
            speedUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();
            powerUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();
            coinsUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();
            offlineUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();

            //是否免费升级
            speedUpgradeItem.CreatItem(CNBUpgradeManager.GameUpgradeType.fire_speed, IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.fire_speed));
            speedUpgradeItem.OnClickUpgrade = UpgradeFunction;
            powerUpgradeItem.CreatItem(CNBUpgradeManager.GameUpgradeType.fire_power, IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.fire_power));
            powerUpgradeItem.OnClickUpgrade = UpgradeFunction;
            coinsUpgradeItem.CreatItem(CNBUpgradeManager.GameUpgradeType.coins, IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.coins));
            coinsUpgradeItem.OnClickUpgrade = UpgradeFunction;
            offlineUpgradeItem.CreatItem(CNBUpgradeManager.GameUpgradeType.offline_earnings, IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.offline_earnings));
            offlineUpgradeItem.OnClickUpgrade = UpgradeFunction;
        }

        /// <summary>
        /// Pushes each row's current free flag to it; runs on every coin change, after each upgrade
        /// and from CheckTagStatu.
        /// </summary>
        public void RefreshAllItemUI()
        {
            speedUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.fire_speed));
            powerUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.fire_power));
            coinsUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.coins));
            offlineUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.offline_earnings));
        }



        private void OnCoinsChange()
        {
            RefreshAllItemUI();
        }

        /// <summary>
        /// Removes both handlers added in Awake, so the data manager and notification center stop
        /// calling a destroyed panel.
        /// </summary>
        private void OnDestroy()
        {
            CNBDataMananger.Instance.OnCoinChange -= OnCoinsChange;
            NotificationCenter.DefaultCenter.RemoveObserver(this, "UpgradePlaneFunction");
        }

        /// <summary>
        /// 连续升级达到一定次数显示免费升级机会
        /// </summary>
        private void CheckIsUseCoinsSevealTimes(int curPrice)
        {
            // Runs only when the coins left are below the price of the upgrade just made. Example:
            // 150 coins and a price of 100 leave 50, and 50 < 100, so the check runs.
            if (CNBDataMananger.Instance.Coin < curPrice)
            {
                CNBUpgradeManager.GameUpgradeType useSevralTimes = CNBUpgradeManager.Instance.CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(_continuousUpgradeCurItemByCoinsTimes, CurType);
                // The offer is given only for the type just upgraded, so a run of fire_power
                // upgrades cannot unlock a free coins upgrade.
                if (useSevralTimes != CNBUpgradeManager.GameUpgradeType.none && useSevralTimes == CurType)
                {
                    // After a one-second delay the video is checked; if it is not ready, only the
                    // status is logged and the row stays a coin upgrade.
                    StartCoroutine(
                        CNBCoroutineUtil.DelayAction(1f, delegate
                        {
                            if (CNBADShowManager.Instance.IsVideoReady())
                            {
                                EventLogger.Instance.LogEvent("free_upgrade", useSevralTimes.ToString(), "show");
                                EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, true);
                                _curUpgradeConsumeType[useSevralTimes] = CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times;
                                _freeTypeByTypeByUseServralCoins = useSevralTimes;
                                RefreshAllItemUI();
                            }
                            else
                            {
                                EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, false);
                            }
                            return;
                        }));

                }
            }
        }

        //广告有返回免费升级
        private bool IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType statu)
        {
            // True when statu matches either offer source. The none checks keep a none argument
            // from matching an empty field. Example: nature offer on coins and the other source
            // empty gives true only for coins.
            return (_freeUpgradeByTypeNature != CNBUpgradeManager.GameUpgradeType.none && statu == _freeUpgradeByTypeNature) || (_freeTypeByTypeByUseServralCoins != CNBUpgradeManager.GameUpgradeType.none && statu == _freeTypeByTypeByUseServralCoins);
        }
        /// <summary>
        /// Lets other views start an upgrade; it is ignored unless data holds both keys, and then
        /// behaves exactly like a row click.
        /// </summary>
        private void UpgradePlaneFunction(NotificationCenter.Notification notification)
        {
            var data = notification.data;
            if (data != null && data.ContainsKey(NotificationUpgradeType) &&
                data.ContainsKey(NotificationUpgradePrice))
            {
                CNBUpgradeManager.GameUpgradeType type = (CNBUpgradeManager.GameUpgradeType)data[NotificationUpgradeType];
                int price = (int)data[NotificationUpgradePrice];
                UpgradeFunction(type, price);
            }
        }

        private void UpgradeFunction(CNBUpgradeManager.GameUpgradeType statu, int curPrice)
        {
            // Set before anything else so a change of type resets the consecutive counter before
            // the paid branch increments it.
            CurType = statu;
            //有免费升级,判断是否显示广告
            if (IsFreeUpgrade(statu))
            {
                // The flag is cleared either in DelayReward after the video or in the no-video
                // branch below.
                if (hasClickVideo)
                {
                    return;
                }
                hasClickVideo = true;
                EventLogger.Instance.LogEvent("free_upgrade", statu.ToString(), "click");
                EventLogger.Instance.LogEvent("main_scene", "click", "free_upgrade");
                if (CNBADShowManager.Instance.IsVideoReady())
                {
                    EventLogger.Instance.LogEvent("free_upgrade", statu.ToString(), "video");
                    CNBADShowManager.Instance.ShowVideo(_FreeUpgradeVideoShowPlace, delegate (bool reward, bool hasShowVideo)
                    {
                        // The reward is applied 0.2 seconds later in real time, so it still goes
                        // through when Time.timeScale is 0. The flag is cleared after that delay.
                        StartCoroutine(DelayReward(reward, statu, curPrice));
                    });

                }
                else
                {
                    // No video ready: with UpgradeNoAdsSwitcher off, the free upgrade is granted
                    // at once; with it on, only the no-video notice opens, nothing is upgraded and
                    // the row stays free for another try.
                    if (!CNBGlobalFunctionSwitchManager.Instance.UpgradeNoAdsSwitcher)
                    {
                        hasClickVideo = false;
                        RealUpgradeItem(statu, curPrice);
                        return;
                    }
                    hasClickVideo = false;

                    var internetLoadingView = CNBTopWindow.Instance.ShowView("CNBInternetLoadingView");
                    internetLoadingView.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                }
            }
            else//没有免费的升级
            {
                // The counter grows only on upgrades that are actually paid; RealUpgradeItem
                // deducts the coins.
                if (CNBDataMananger.Instance.Coin >= curPrice)
                {
                    _continuousUpgradeCurItemByCoinsTimes++;
                    RealUpgradeItem(statu, curPrice);
                }
                else
                {
                    // Not enough coins: on the home view the package bar state is reset and the
                    // store is opened on its coin section through notifications; elsewhere a
                    // transition plays and the diamond store view is moved to its coin section.
                    if (CNBNormalWindow.Instance.CheckView("HomeView/CNBHomeView"))
                    {
                        Hashtable hashtable = new Hashtable();
                        hashtable.Add("HideCoinsAdd", false);
                        hashtable.Add("DiamondAddStatu", false);
                        hashtable.Add("WithAnim", false);
                        NotificationCenter.DefaultCenter.PostNotification(this, BelmeRix.BelmeRixNotificationConst.OnUserPackageShowStateChange, hashtable);

                        Hashtable table = new Hashtable();
                        table.Add("isCoin", true);
                        NotificationCenter.DefaultCenter.PostNotification(this, "OnShowStore", table);
                    }
                    else
                    {
                        #region 动画跳转相关


                        CNBTransitionMask.Instance.PlayOnce(delegate
                        {
                            CNBDiamondStoreView diamondStoreView = CNBTopWindow.Instance.ShowView("StoreView/CNBDiamondStoreView").GetComponent<CNBDiamondStoreView>();
                            diamondStoreView.MoveToCoinView();
                        });
                        #endregion


                    }
                }


            }
        }

        /// <summary>
        /// hasClickVideo is cleared whether or not the reward was earned; without a reward
        /// RealUpgradeItem does not run, so the row stays free and can be clicked again.
        /// </summary>
        IEnumerator DelayReward(bool reward, CNBUpgradeManager.GameUpgradeType statu, int curPrice)
        {
            yield return new WaitForSecondsRealtime(0.2f);
            if (reward)
            {
                RealUpgradeItem(statu, curPrice);
            }
            hasClickVideo = false;
        }

        /// <summary>
        /// Logs the upgrade, spends the free offer or the coins, raises the level through
        /// BelmeRixData, then refreshes the rows and may schedule a new offer.
        /// </summary>
        private void RealUpgradeItem(CNBUpgradeManager.GameUpgradeType statu, int curPrice)
        {
            // The level-up sound is skipped only in Plane mode.
            if (BelmeRixController.Instance.CurGameMode != BelmeRixModeConfig.BelmeRixModeType.Plane)
            {
                HQSound.PlaySound("CNBCannonLevelUpAudio");
            }

            // The level is read before BelmeRixData.UpgradeFunction runs, so both the logs and the
            // OnGameBuy name use the level before the upgrade. Example: going from level 4 to 5
            // logs "coins_4".
            int level = 0;
            string eventName = string.Empty;
            string userFulEvent = string.Empty;
            // An unlisted type leaves level at 0 and both names empty, so the logs still fire,
            // with "0" as the level and "num" as the ability name.
            switch (statu)
            {
                case CNBUpgradeManager.GameUpgradeType.fire_speed:
                    level = BelmeRixData.Instance.CurSpeedLevel;
                    eventName = "fire_speed_";
                    userFulEvent = "upgrade_fire_speed";
                    break;
                case CNBUpgradeManager.GameUpgradeType.fire_power:
                    level = BelmeRixData.Instance.CurPowerLevel;
                    eventName = "fire_power_";
                    userFulEvent = "upgrade_fire_power";
                    break;
                case CNBUpgradeManager.GameUpgradeType.coins:
                    level = BelmeRixData.Instance.CurCoinLevel;
                    eventName = "coins_";
                    userFulEvent = "upgrade_coins";
                    break;
                case CNBUpgradeManager.GameUpgradeType.offline_earnings:
                    level = BelmeRixData.Instance.CurOfflineLevel;
                    eventName = "offline_earnings_";
                    userFulEvent = "upgrade_offline";
                    break;
                default:
                    break;
            }
            EventLogger.Instance.LogEvent(userFulEvent, "level", level.ToString());//哪种升级的哪个等级
            EventLogger.Instance.LogEvent("ability_level_up", eventName + "num", BelmeRixData.Instance.GameLevel.ToString());


            // A free upgrade spends no coins and logs no purchase. Under the offer source's name
            // it saves the day's count plus one, the current time and the last type, then the type
            // goes back to Coin and that source's field to none.
            if (IsFreeUpgrade(statu))
            {
                switch (_curUpgradeConsumeType[statu])
                {
                    case CNBUpgradeManager.UpgradeConsumeType.nature:
                        CNBDataMananger.Instance.SetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.nature.ToString()) + 1);
                        CNBDataMananger.Instance.SetFreeUpgradeAppearLastTime(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), TimeUtils.GetCurrentUTSeconds());
                        // Parsing the enum's own string and converting it back stores the type's
                        // name, for example "coins".
                        CNBDataMananger.Instance.SetFreeUpgradeAppearLastType(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(),
                            Enum.Parse(typeof(CNBUpgradeManager.GameUpgradeType), _freeUpgradeByTypeNature.ToString()).ToString());
                        _curUpgradeConsumeType[statu] = CNBUpgradeManager.UpgradeConsumeType.Coin;
                        _freeUpgradeByTypeNature = CNBUpgradeManager.GameUpgradeType.none;
                        break;
                    case CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times:
                        // A new run of paid upgrades is needed before the next offer of this kind.
                        _continuousUpgradeCurItemByCoinsTimes = 0;
                        CNBDataMananger.Instance.SetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString()) + 1);
                        CNBDataMananger.Instance.SetFreeUpgradeAppearLastTime(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), TimeUtils.GetCurrentUTSeconds());
                        CNBDataMananger.Instance.SetFreeUpgradeAppearLastType(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), string.Empty);
                        _curUpgradeConsumeType[statu] = CNBUpgradeManager.UpgradeConsumeType.Coin;
                        _freeTypeByTypeByUseServralCoins = CNBUpgradeManager.GameUpgradeType.none;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Paid path: the purchase is logged with a name such as "coins_4", then the price
                // is taken from the coins.
                EventLogger.Instance.OnGameBuy(eventName + level, 1, curPrice);
                CNBDataMananger.Instance.Coin -= curPrice;
            }
            // The level is raised only after coins or the free offer are consumed;
            // CheckIsUseCoinsSevealTimes then compares the remaining coins with this upgrade's
            // price.
            BelmeRixData.Instance.UpgradeFunction(statu);
            CheckTagStatu();
            CheckIsUseCoinsSevealTimes(curPrice);
            RefreshAllItemUI();
            NotificationCenter.DefaultCenter.PostNotification(this, "OnCannonPropertyUpgrade");//升级完成
        }

        /// <summary>
        /// Marks all four rows as upgradable and refreshes them; Start calls this once the free
        /// offers are known.
        /// </summary>
        public void CheckTagStatu()
        {
            if (!needCheckTagStatu)
            {
                return;
            }
            speedUpgradeItem.CurItemCanUpgrade = true;
            powerUpgradeItem.CurItemCanUpgrade = true;
            coinsUpgradeItem.CurItemCanUpgrade = true;
            offlineUpgradeItem.CurItemCanUpgrade = true;

            RefreshAllItemUI();
        }
    }
}
