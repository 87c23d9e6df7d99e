/*
 * Stores the player's currencies, chosen skins, settings, day counts and play counters as
 * properties over CNBPrefsHelper, each getter returning a fixed default while its key is unset.
 * Most setters save and flush to disk at once; BlastBalls writes only the cache. The coin,
 * diamond, vitality, no-ads, bullet and map setters compare against the stored value first and
 * raise their event or notification only on a real change. Skin defaults and the active cannon
 * come from CNBSkinManager. Free-upgrade bookkeeping uses one key per consume type, and
 * NumberFormat turns counts into short display strings.
 */
using System;
using System.Globalization;
using System.Linq;
using BelmeRix;
using CNBView;

namespace CNBData
{
    /// <summary>
    /// The player's wallet, skins, flags and counters, each kept in CNBPrefsHelper under its own key.
    /// </summary>
    public class CNBDataMananger : Singleton<CNBDataMananger>
    {
        private const string UNITY_CNB_COIN = "UNITY_CNB_COIN";
        private const string UNITY_CNB_DIAMOND = "UNITY_CNB_DIAMOND";
        private const string UNITY_CNB_VITALITY = "UNITY_CNB_VITALITY";
        private const string UNITY_CNB_IS_NO_ADS = "UNITY_CNB_IS_NO_ADS";
        private const string UNITY_CNB_VIBRATE_STATU = "UNITY_CNB_VIBRATE_STATU";
        private const string UNITY_CNB_CURRENT_CANNON_SKIN_ID = "UNITY_CNB_CURRENT_CANNON_SKIN_ID";
        private const string UNITY_CNB_CURRENT_BULLET_SKIN_ID = "UNITY_CNB_CURRENT_BULLET_SKIN_ID";
        private const string UNITY_CNB_CURRENT_MAP_SKIN_ID = "UNITY_CNB_CURRENT_MAP_SKIN_ID";
        private const string UNITY_CNB_GAME_DAY = "UNITY_CNB_GAME_DAY";
        private const string UNITY_CNB_REALLY_INSTALL_DAY = "UNITY_CNB_REALLY_INSTALL_DAY";
        private const string UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES = "UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES";
        private const string UNITY_CNB_ENTER_GAME_TIMES = "UNITY_CNB_ENTER_GAME_TIMES";
        private const string UNITY_CNB_ENTER_MAIN_VIEW_TIMES = "UNITY_CNB_ENTER_MAIN_VIEW_TIMES";
        private const string UNITY_CNB_PLAY_GAMES = "UNITY_CNB_PLAY_GAMES";
        private const string UNITY_CNB_CUR_DAY_PLAY_GAMES = "UNITY_CNB_CUR_DAY_PLAY_GAMES";
        private const string UNITY_CNB_BLAST_BALLS = "UNITY_CNB_BLAST_BALLS";
        private const string UNITY_CNB_HAS_FIRST_ENTER_GAME = "UNITY_CNB_HAS_FIRST_ENTER_GAME";
        private const string UNITY_CNB_HAS_SHOW_GUIDE = "UNITY_CNB_HAS_SHOW_GUIDE";
        private const string UNITY_CNB_HAS_SHOW_UPGRADE_GUIDE = "UNITY_CNB_HAS_SHOW_UPGRADE_GUIDE";
        /// <summary>
        /// These three are prefixes; a consume type name such as "nature" is appended to each.
        /// </summary>
        private const string UNITY_CNB_FREE_UPGRADE_TIMES = "UNITY_CNB_FREE_UPGRADE_TIMES_";
        private const string UNITY_CNB_FREE_UPGRADE_LAST_TIME = "UNITY_CNB_FREE_UPGRADE_LAST_TIME_";
        private const string UNITY_CNB_FREE_UPGRADE_LAST_TYPE = "UNITY_CNB_FREE_UPGRADE_LAST_TYPE_";

        //复活所需钻石
        public int continueDiamondCost = 10;
        //离线收益钻石三倍领取所需钻石
        public int offlineDiamondCost = 10;

        public event Action OnCoinChange;
        public event Action OnDiamondChange;
        public event Action OnVitalityChange;
        public event Action OnBulletIdChange;
        public event Action<bool> OnNoAdStatuChange;

        public int Coin
        {
            // A new player starts with 200 coins.
            get { return GetValue(UNITY_CNB_COIN, 200); }
            // The getter is read before the save so SetValue can compare old and new values;
            // setting Coin to 200 when it is already 200 still saves but raises no event.
            set { SetValue(UNITY_CNB_COIN, Coin, value, OnCoinChange); }
        }

        public int Diamond
        {
            get { return GetValue(UNITY_CNB_DIAMOND, 0); }
            set { SetValue(UNITY_CNB_DIAMOND, Diamond, value, OnDiamondChange); }
        }

        public int Vitality
        {
            // A new player starts with 100 vitality.
            get { return GetValue(UNITY_CNB_VITALITY, 100); }
            set { SetValue(UNITY_CNB_VITALITY, Vitality, value, OnVitalityChange); }
        }

        public bool isNoAds
        {
            // Booleans are stored as 1 or 0, and any stored value other than 1 reads as false.
            get { return GetValue(UNITY_CNB_IS_NO_ADS, 0) == 1; }
            set
            {
                // The old value is captured before the save so the event fires only on a real flip
                // and passes the new state.
                bool old = isNoAds;
                SaveValue(UNITY_CNB_IS_NO_ADS, value ? 1 : 0);
                if (old != value && OnNoAdStatuChange != null)
                {
                    OnNoAdStatuChange(value);
                }
            }
        }

        public bool VibrateStatu
        {
            // Vibration defaults to on, because an unset key reads 1.
            get { return GetValue(UNITY_CNB_VIBRATE_STATU, 1) == 1; }
            set { SaveValue(UNITY_CNB_VIBRATE_STATU, value ? 1 : 0); }
        }

        //当前展示的飞机(可能是商店中预览的未解锁飞机)
        public int CurrentCannonSkinID
        {
            // The default is the first id in CannonAllIdList, so that list must not be empty or
            // the index throws.
            get { return GetValue(UNITY_CNB_CURRENT_CANNON_SKIN_ID, CNBSkinManager.Instance.CannonAllIdList[0]); }
            set { SaveValue(UNITY_CNB_CURRENT_CANNON_SKIN_ID, value); }
        }

        //当前生效的飞机: 展示的飞机未解锁时取第一架已解锁的飞机
        public int CurrentCannonIDIndex
        {
            get
            {
                int id = CurrentCannonSkinID;
                // If a locked id such as 5 is being previewed, CurrentCannonSkinID stays 5 while
                // this returns the first entry of GetCannonUnlockId(). That list must not be
                // empty.
                return CNBSkinManager.Instance.UnlockedSkinIdList.Contains(id) ? id : CNBSkinManager.Instance.GetCannonUnlockId()[0];
            }
        }

        public int CurrentBulletSkinID
        {
            // The default is the first key of BulletConditionDic; First() throws
            // InvalidOperationException on an empty dictionary.
            get { return GetValue(UNITY_CNB_CURRENT_BULLET_SKIN_ID, CNBSkinManager.Instance.BulletConditionDic.Keys.First()); }
            set
            {
                int old = CurrentBulletSkinID;
                SaveValue(UNITY_CNB_CURRENT_BULLET_SKIN_ID, value);
                if (old != value && OnBulletIdChange != null)
                {
                    OnBulletIdChange();
                }
            }
        }

        public int CurrentMapSkinID
        {
            get { return GetValue(UNITY_CNB_CURRENT_MAP_SKIN_ID, CNBSkinManager.Instance.MapConditionDic.Keys.First()); }
            set
            {
                int old = CurrentMapSkinID;
                SaveValue(UNITY_CNB_CURRENT_MAP_SKIN_ID, value);
                if (old != value)
                {
                    // A map change is broadcast through NotificationCenter instead of a C# event,
                    // so listeners subscribe by the notification name.
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnMapSkinChange);
                }
            }
        }

        //按24小时计算的游戏天数
        public int GameDay
        {
            // GameDay starts at 1 and nothing in this class advances it; the daily counters and
            // the reward check compare against it.
            get { return GetValue(UNITY_CNB_GAME_DAY, 1); }
            set { SaveValue(UNITY_CNB_GAME_DAY, value); }
        }

        //按自然日计算的安装天数
        public int ReallyInstallDay
        {
            // Starts at 0 until some caller sets it.
            get { return GetValue(UNITY_CNB_REALLY_INSTALL_DAY, 0); }
            set { SaveValue(UNITY_CNB_REALLY_INSTALL_DAY, value); }
        }

        public int CurReallyDayEnterGameTimes
        {
            get { return GetValue(UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES, 0); }
            set { SaveValue(UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES, value); }
        }

        public int EnterGameTimes
        {
            get { return GetValue(UNITY_CNB_ENTER_GAME_TIMES, 0); }
            set { SaveValue(UNITY_CNB_ENTER_GAME_TIMES, value); }
        }

        public int EnterMainViewTimes
        {
            get { return GetValue(UNITY_CNB_ENTER_MAIN_VIEW_TIMES, 0); }
            set { SaveValue(UNITY_CNB_ENTER_MAIN_VIEW_TIMES, value); }
        }

        public int PlayGames
        {
            get { return GetValue(UNITY_CNB_PLAY_GAMES, 0); }
            set { SaveValue(UNITY_CNB_PLAY_GAMES, value); }
        }

        public int CurDayPlayGames
        {
            get { return GetValue(UNITY_CNB_CUR_DAY_PLAY_GAMES, 0); }
            set { SaveValue(UNITY_CNB_CUR_DAY_PLAY_GAMES, value); }
        }

        //每个砖块碎掉都会计数,只写缓存,随下一次存盘写入
        public int BlastBalls
        {
            get { return GetValue(UNITY_CNB_BLAST_BALLS, 0); }
            set { CNBPrefsHelper.Instance.SaveValue(UNITY_CNB_BLAST_BALLS, value); }
        }

        public bool HasFirstEnterGame
        {
            get { return GetValue(UNITY_CNB_HAS_FIRST_ENTER_GAME, 0) == 1; }
            set { SaveValue(UNITY_CNB_HAS_FIRST_ENTER_GAME, value ? 1 : 0); }
        }

        public bool HasShowGuide
        {
            get { return GetValue(UNITY_CNB_HAS_SHOW_GUIDE, 0) == 1; }
            set { SaveValue(UNITY_CNB_HAS_SHOW_GUIDE, value ? 1 : 0); }
        }

        public bool HasShowUpgradeGuide
        {
            get { return GetValue(UNITY_CNB_HAS_SHOW_UPGRADE_GUIDE, 0) == 1; }
            set { SaveValue(UNITY_CNB_HAS_SHOW_UPGRADE_GUIDE, value ? 1 : 0); }
        }

        //免费升级次数、出现时间和类型,按消耗类型(CNBUpgradeManager.UpgradeConsumeType)分别记录
        public int GetCurDayFreeUpgradeTimes(string consumeType)
        {
            // The count is kept per consume type, so nature offers and after-several-coin-upgrades
            // offers are limited separately.
            return GetValue(UNITY_CNB_FREE_UPGRADE_TIMES + consumeType, 0);
        }

        public void SetCurDayFreeUpgradeTimes(string consumeType, int times)
        {
            SaveValue(UNITY_CNB_FREE_UPGRADE_TIMES + consumeType, times);
        }

        public long GetFreeUpgradeAppearLastTime(string consumeType)
        {
            // Stored as a decimal string and parsed back; an unset key reads 0, so the first
            // ten-minute interval check passes at any current time. A non-numeric stored string
            // would make long.Parse throw.
            return long.Parse(GetValue(UNITY_CNB_FREE_UPGRADE_LAST_TIME + consumeType, "0"));
        }

        public void SetFreeUpgradeAppearLastTime(string consumeType, long time)
        {
            SaveValue(UNITY_CNB_FREE_UPGRADE_LAST_TIME + consumeType, time.ToString());
        }

        public string GetFreeUpgradeAppearLastType(string consumeType)
        {
            // An empty result means no type has been offered yet, and GetVideoGameUpgradeType then
            // starts from fire_speed.
            return GetValue(UNITY_CNB_FREE_UPGRADE_LAST_TYPE + consumeType, string.Empty);
        }

        public void SetFreeUpgradeAppearLastType(string consumeType, string upgradeType)
        {
            SaveValue(UNITY_CNB_FREE_UPGRADE_LAST_TYPE + consumeType, upgradeType);
        }

        /// <summary>
        /// With units, 12345 shows as "12.3K" and 1234567 as "1.2M"; without, as "12,345".
        /// </summary>
        public string NumberFormat(int num, bool withUnit = true)
        {
            // "0.#" drops a trailing zero, so 2000000 becomes "2M" and 10000 becomes "10K".
            if (withUnit && num >= 1000000)
            {
                return (num / 1000000f).ToString("0.#", CultureInfo.InvariantCulture) + "M";
            }
            // Values from 1000 to 9999 skip both unit branches, so 5000 shows as "5,000". Negative
            // numbers never take a unit either.
            if (withUnit && num >= 10000)
            {
                return (num / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "K";
            }
            // InvariantCulture keeps the group separator a comma whatever the device's locale is.
            return num.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// oldValue comes from the property getter, read by the caller before this save.
        /// </summary>
        private void SetValue(string key, int oldValue, int value, Action onChange)
        {
            SaveValue(key, value);
            if (oldValue != value && onChange != null)
            {
                onChange();
            }
        }

        /// <summary>
        /// Flushing on every call means each property set in this class, except BlastBalls, costs
        /// one disk write.
        /// </summary>
        private void SaveValue<T>(string key, T value)
        {
            CNBPrefsHelper.Instance.SaveValue(key, value);
            CNBPrefsHelper.Instance.SaveToDisk();
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return CNBPrefsHelper.Instance.GetValue(key, defaultValue);
        }
    }
}
