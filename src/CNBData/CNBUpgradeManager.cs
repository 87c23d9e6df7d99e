/*
 * Loads the upgrade table once, in the constructor, into per-type lists of values and costs. It
 * then answers questions about the current upgrade state by indexing those lists with the levels
 * stored in BelmeRixData. Levels are 1-based and reads are clamped to the last row. The class also
 * decides whether a free upgrade should be offered, either on a timer or after repeated coin
 * upgrades, using the counters in CNBDataMananger. It only answers and does not record any offer
 * itself.
 */
using System;
using System.Collections.Generic;
using BelmeRix;
using BelmeRixModel;
using System.Globalization;

namespace CNBData
{
    /// <summary>
    /// Values and prices of the four upgrades by level, read from the CNBUpgradeConfig table: row n
    /// holds the value at level n and the price of going from level n to n + 1. The last row is the
    /// maximum level.
    /// </summary>
    public class CNBUpgradeManager : Singleton<CNBUpgradeManager>
    {
        public enum GameUpgradeType
        {
            none,
            fire_speed,
            fire_power,
            coins,
            offline_earnings,
        }

        public enum UpgradeConsumeType
        {
            Coin,
            nature,
            after_upgrade_use_coins_several_times,
        }

        //自然出现的免费升级: 开放关卡、每日次数、两次之间的间隔秒数
        private const int NatureFreeUpgradeOpenLevel = 3;
        private const int NatureFreeUpgradeDailyTimes = 3;
        private const int NatureFreeUpgradeIntervalSeconds = 600;
        //连续用金币升级同一类型达到次数后出现免费升级,及其每日次数
        private const int ContinuousUpgradeTimes = 3;
        private const int SeveralTimesFreeUpgradeDailyTimes = 3;

        /// <summary>
        /// Keys come from the CSV headers, so a type with no column has no entry, and Value, Cost
        /// or MaxLevel for it would throw KeyNotFoundException.
        /// </summary>
        private Dictionary<GameUpgradeType, List<float>> _values = new Dictionary<GameUpgradeType, List<float>>();
        private Dictionary<GameUpgradeType, List<int>> _costs = new Dictionary<GameUpgradeType, List<int>>();

        public CNBUpgradeManager()
        {
            // Headers are the type names for values and "<type>_cost" for prices; "Level" is skipped.
            CSVTable csvTable = new CSVLoader().LoadCSV("CSVTable/" + CNBDivideGroupManager.Instance.AdjustResourcePath("CNBUpgradeConfig"));
            // Each record appends one entry per header, so the row order in the file sets the
            // level order: the first row is level 1.
            foreach (CSVRecord rec in csvTable.Records)
            {
                foreach (String h in csvTable.Headers)
                {
                    if (h.EndsWith("_cost"))
                    {
                        // Strips the five-character "_cost" suffix, so the header "coins_cost"
                        // files its prices under coins.
                        GetList(_costs, h.Substring(0, h.Length - 5)).Add(Convert.ToInt32(rec.GetField(h)));
                    }
                    else if (!String.Equals(h, "Level"))
                    {
                        // Parsed with InvariantCulture, so "1.5" reads the same on any device
                        // locale.
                        GetList(_values, h).Add(float.Parse(rec.GetField(h), CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        public float CurSpeedProperty() { return Value(GameUpgradeType.fire_speed); }
        public float CurPowerProperty() { return Value(GameUpgradeType.fire_power); }
        public float CurCoinProperty() { return Value(GameUpgradeType.coins); }
        public float CurOfflineProperty() { return Value(GameUpgradeType.offline_earnings); }

        public int CurSpeedCost() { return Cost(GameUpgradeType.fire_speed); }
        public int CurPowerCost() { return Cost(GameUpgradeType.fire_power); }
        public int CurCoinCost() { return Cost(GameUpgradeType.coins); }
        public int CurOfflineCost() { return Cost(GameUpgradeType.offline_earnings); }

        public int GetSpeedMaxLevel() { return MaxLevel(GameUpgradeType.fire_speed); }
        public int GetPowerMaxLevel() { return MaxLevel(GameUpgradeType.fire_power); }
        public int GetEarnCoinMaxLevel() { return MaxLevel(GameUpgradeType.coins); }
        public int GetOfflineMaxLevel() { return MaxLevel(GameUpgradeType.offline_earnings); }

        //是否有可用金币升级的项目
        public bool CanUpgrade()
        {
            // Only types present in the table are checked, and the method returns on the first
            // affordable one.
            foreach (GameUpgradeType type in _values.Keys)
            {
                // For example, at level 3 of 10 with a row-3 price of 150 and 200 coins, this
                // returns true.
                if (Level(type) < MaxLevel(type) && CNBDataMananger.Instance.Coin >= Cost(type))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The free upgrade offered on the home view: from level 3, at most 3 a day and 10 minutes
        /// apart, taking the types in turn after the last one offered and skipping maxed ones.
        /// </summary>
        public GameUpgradeType GetVideoGameUpgradeType()
        {
            string nature = UpgradeConsumeType.nature.ToString();
            CNBDataMananger data = CNBDataMananger.Instance;
            // There are three gates: game level below 3, three nature offers already counted
            // today, or less than 600 seconds since the last recorded offer.
            if (BelmeRixData.Instance.GameLevel < NatureFreeUpgradeOpenLevel ||
                data.GetCurDayFreeUpgradeTimes(nature) >= NatureFreeUpgradeDailyTimes ||
                TimeUtils.GetCurrentUTSeconds() - data.GetFreeUpgradeAppearLastTime(nature) < NatureFreeUpgradeIntervalSeconds)
            {
                return GameUpgradeType.none;
            }
            string lastType = data.GetFreeUpgradeAppearLastType(nature);
            // The stored member name is parsed back to its number, so "coins" gives 3 and an empty
            // string gives 0.
            int last = string.IsNullOrEmpty(lastType) ? 0 : (int)Enum.Parse(typeof(GameUpgradeType), lastType);
            for (int i = 0; i < 4; i++)
            {
                // This maps to members 1 to 4 starting after the last type offered. With last = 3
                // (coins), the order is offline_earnings, fire_speed, fire_power, coins, so the
                // previous type is tried last; with last = 0, it runs from fire_speed.
                GameUpgradeType type = (GameUpgradeType)((last + i) % 4 + 1);
                if (Level(type) < MaxLevel(type))
                {
                    return type;
                }
            }
            // Reached only when all four types are at their maximum level.
            return GameUpgradeType.none;
        }

        /// <summary>
        /// After 3 coin upgrades in a row of one type, that type is offered free (3 a day) unless it
        /// is at its maximum level.
        /// </summary>
        public GameUpgradeType CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(int times, GameUpgradeType type)
        {
            string consumeType = UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString();
            // The times count comes from the caller; this method only tests it against 3 and does
            // not track it.
            if (type == GameUpgradeType.none || times < ContinuousUpgradeTimes ||
                CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes(consumeType) >= SeveralTimesFreeUpgradeDailyTimes ||
                Level(type) >= MaxLevel(type))
            {
                return GameUpgradeType.none;
            }
            return type;
        }

        private int MaxLevel(GameUpgradeType type)
        {
            // The maximum level equals the number of table rows.
            return _values[type].Count;
        }

        private float Value(GameUpgradeType type)
        {
            // The level is clamped, so level 12 in a 10-row table reads index 9. A level below 1
            // would index -1 and throw, but stored levels default to 1.
            return _values[type][Math.Min(Level(type), MaxLevel(type)) - 1];
        }

        private int Cost(GameUpgradeType type)
        {
            // At the maximum level this still returns the last row's price; callers test the level
            // against MaxLevel before offering the upgrade.
            return _costs[type][Math.Min(Level(type), MaxLevel(type)) - 1];
        }

        private static int Level(GameUpgradeType type)
        {
            BelmeRixData data = BelmeRixData.Instance;
            switch (type)
            {
                case GameUpgradeType.fire_speed:
                    return data.CurSpeedLevel;
                case GameUpgradeType.fire_power:
                    return data.CurPowerLevel;
                case GameUpgradeType.coins:
                    return data.CurCoinLevel;
                // The none value and any other value fall through to the offline-earnings level.
                default:
                    return data.CurOfflineLevel;
            }
        }

        private static List<T> GetList<T>(Dictionary<GameUpgradeType, List<T>> dic, string typeName)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for a header that names no
            // GameUpgradeType member.
            GameUpgradeType type = (GameUpgradeType)Enum.Parse(typeof(GameUpgradeType), typeName);
            if (!dic.ContainsKey(type))
            {
                dic.Add(type, new List<T>());
            }
            return dic[type];
        }
    }
}
