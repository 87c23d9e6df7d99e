/*
 * Keeps the player's progress values as properties backed by CNBPrefsHelper. Each getter reads one
 * key with a default, and each setter writes that key and flushes it to disk at once. Upgrade
 * levels share one key prefix with the upgrade type's name appended; they start at 1 and rise by
 * one for each UpgradeFunction call. CNBUpgradeManager reads those levels to pick table rows, and
 * this class asks it for the current fire speed and power, so the two classes depend on each
 * other. The in-game values scale those results by the fire-speed multiplier and the current
 * cannon's power bonus.
 */
using System;
using System.Collections.Generic;
using CNBView;

namespace CNBData
{
    /// <summary>
    /// The level, best score, guide count and upgrade levels, kept in CNBPrefsHelper; fire speed and
    /// power are the upgrade values at the current levels.
    /// </summary>
    public class BelmeRixData : MonoSingleton<BelmeRixData>
    {
        private const string UNITY_CNB_GAME_LEVEL = "UNITY_CNB_GAME_LEVEL";
        private const string UNITY_CNB_BEST_SCORE = "UNITY_CNB_BEST_SCORE";
        private const string UNITY_CNB_GAME_GUIDE_TIMES = "UNITY_CNB_GAME_GUIDE_TIMES";
        private const string UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES = "UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES";
        /// <summary>
        /// Prefix only: concatenating the enum appends its member name, so the fire-speed level is
        /// stored under UNITY_CNB_UPGRADE_LEVEL_fire_speed.
        /// </summary>
        private const string UNITY_CNB_UPGRADE_LEVEL = "UNITY_CNB_UPGRADE_LEVEL_";

        //当前生效的双倍功能
        public List<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType> doubleFunctionTypeList =
            new List<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType>();

        public event Action OnFireSpeedChange;

        public int GameLevel
        {
            get { return GetValue(UNITY_CNB_GAME_LEVEL, 1); }
            set { SaveValue(UNITY_CNB_GAME_LEVEL, value); }
        }

        public int BestScore
        {
            get { return GetValue(UNITY_CNB_BEST_SCORE, 0); }
            set { SaveValue(UNITY_CNB_BEST_SCORE, value); }
        }

        public int GameGuideTimes
        {
            get { return GetValue(UNITY_CNB_GAME_GUIDE_TIMES, 0); }
            set { SaveValue(UNITY_CNB_GAME_GUIDE_TIMES, value); }
        }

        //当前关卡连续失败次数,过关时清零
        public int CurLevelPlayGameFailTimes
        {
            get { return GetValue(UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES, 0); }
            set { SaveValue(UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES, value); }
        }

        public int CurSpeedLevel { get { return UpgradeLevel(CNBUpgradeManager.GameUpgradeType.fire_speed); } }
        public int CurPowerLevel { get { return UpgradeLevel(CNBUpgradeManager.GameUpgradeType.fire_power); } }
        public int CurCoinLevel { get { return UpgradeLevel(CNBUpgradeManager.GameUpgradeType.coins); } }
        public int CurOfflineLevel { get { return UpgradeLevel(CNBUpgradeManager.GameUpgradeType.offline_earnings); } }

        public float CurFireSpeed { get { return CNBUpgradeManager.Instance.CurSpeedProperty(); } }
        public float CurFirePower { get { return CNBUpgradeManager.Instance.CurPowerProperty(); } }

        //游戏中射速: 射速加倍功能生效时翻倍
        public float GetGamingCurFireSpeed()
        {
            // Multiplies by whatever AdditionFunctionValue returns for FireSpeed, so the stored
            // upgrade value itself is never changed by the double function.
            return CurFireSpeed * MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
        }

        //游戏中威力: 加上当前飞机的威力加成(百分比)
        public float GetGamingCurFirePower()
        {
            // The cannon's FirePower is a percentage; with a bonus of 20, a base power of 10
            // becomes 10 * (1 + 0.2) = 12.
            return CurFirePower * (1f + CNBSkinManager.Instance.CannonConditionDic[CNBDataMananger.Instance.CurrentCannonIDIndex].FirePower * 0.01f);
        }

        public void UpgradeFunction(CNBUpgradeManager.GameUpgradeType type)
        {
            // There is no upper cap here; CNBUpgradeManager clamps its reads to the table's last
            // row, so a level past the table still reads the top value.
            SaveValue(UNITY_CNB_UPGRADE_LEVEL + type, UpgradeLevel(type) + 1);
            // The event is raised only for fire-speed upgrades, and only after the new level is
            // saved, so a listener reading CurFireSpeed sees the new value.
            if (type == CNBUpgradeManager.GameUpgradeType.fire_speed && OnFireSpeedChange != null)
            {
                OnFireSpeedChange();
            }
        }

        private int UpgradeLevel(CNBUpgradeManager.GameUpgradeType type)
        {
            return GetValue(UNITY_CNB_UPGRADE_LEVEL + type, 1);
        }

        /// <summary>
        /// Every write in this class goes through here, so each property set costs one disk flush.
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
