/*
 * Tracks four timed double boosts (fire speed, coins, magnet force, shield) and keeps each one's
 * remaining seconds and an offline timestamp in storage. Init deducts the time spent offline from
 * each stored remainder, raises OnAdditionFunctionStart for any boost still running, and gives it
 * a child GameObject with a CountDownUtil whose ticks and finish are passed on through this
 * class's events. While a timer exists, its remaining time is the value used, and it is written
 * back to storage on every remaining-time query. On pause or destroy, the remainders are flushed
 * and the offline time is stamped, so the next Init can deduct the gap. Listeners must subscribe
 * before Init to receive the start events it raises.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CNBData
{
    //定时额外功能管理器
    public class CNBTimeLimitAdditionFunctionManager : MonoSingleton<CNBTimeLimitAdditionFunctionManager>
    {
        //双倍功能类型
        public enum DoubleFunctionType
        {
            /// <summary>
            /// Member names are appended to the storage key prefixes, so renaming a member moves
            /// its stored values to a different key.
            /// </summary>
            FireSpeed,
            Coins,
            MagnetForce,
            Shield
        }

        //额外功能剩余时间变化回调
        public event Action<DoubleFunctionType, long> OnAdditionFunctionRemainTimeChange;
        //额外功能结束回调
        public event Action<DoubleFunctionType> OnAdditionFunctionFinish;
        //额外功能开始回调
        public event Action<DoubleFunctionType, long> OnAdditionFunctionStart;

        /// <summary>
        /// Prefix for the per-type remaining-seconds key; the enum name is appended, giving one key
        /// per type.
        /// </summary>
        private const string UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME = "UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME";
        /// <summary>
        /// Prefix for the per-type key holding the Unix seconds at which the app last paused or was
        /// destroyed.
        /// </summary>
        private const string UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME = "UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME";

        //额外功能最大默认倒计时时长
        private Dictionary<DoubleFunctionType, float> _maxDefaultRemianTime = new Dictionary<DoubleFunctionType, float>();
        //计时器池
        private Dictionary<DoubleFunctionType, CountDownUtil> _countDownContainer = new Dictionary<DoubleFunctionType, CountDownUtil>();
        public CNBTimeLimitAdditionFunctionManager()
        {

        }
        /// <summary>
        /// Fills the max-minutes cache, then restores each countdown from storage.
        /// </summary>
        public void Init()
        {
            // Shield has no case in the switch, so it is cached as 0 minutes.
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.FireSpeed);
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.Coins);
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.MagnetForce);
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.Shield);

            StartCheckCountDown(DoubleFunctionType.FireSpeed);
            StartCheckCountDown(DoubleFunctionType.Coins);
            StartCheckCountDown(DoubleFunctionType.MagnetForce);
            StartCheckCountDown(DoubleFunctionType.Shield);
        }

        /// <summary>
        /// Applies offline elapsed time to the stored remainder and restarts the timer if anything
        /// is left.
        /// </summary>
        private void StartCheckCountDown(DoubleFunctionType type)
        {
            // With no stamp stored, the default is the current time, so lostTime comes out at or
            // near 0 on a first run.
            long offlineTime = GetAdditionFunctionOfflineTimeDisc(type);//离线时间
            long lostTime = TimeUtils.GetCurrentUTSeconds() - offlineTime;//离线时长
            long remainSenonds = AdditionFunctionRemainSeconds(type);//剩余时间
            // Example: 300 s stored and offline 120 s ago gives 180 s; offline 400 s ago clamps to
            // 0 instead of going negative.
            if (lostTime > 0)//存在离线时间
            {
                if (lostTime > remainSenonds)
                {
                    SetAdditionFunctionRemainTimeDisc(type, 0);
                }
                else
                {
                    SetAdditionFunctionRemainTimeDisc(type, remainSenonds - lostTime);
                }
            }
            // Read again because the value may have just been rewritten; during Init no timer
            // exists yet, so this returns the stored value.
            remainSenonds = AdditionFunctionRemainSeconds(type);//剩余时间
            if (remainSenonds > 0)
            {
                if (OnAdditionFunctionStart != null)
                {
                    Debug.Log("[CNBTimeLimitAdditionFunctionManager] : OnAdditionFunctionStart type : " + type);
                    OnAdditionFunctionStart(type, remainSenonds);
                }
                CheckCountDown(type);
            }
        }

        //开始检查计时器
        private void CheckCountDown(DoubleFunctionType type)
        {
            // If a timer already exists, its own remaining time is used here rather than the
            // stored one.
            long remainTimes = AdditionFunctionRemainSeconds(type);
            if (remainTimes > 0)
            {
                // Reuses the existing timer so only one child object is ever made per type.
                if (_countDownContainer.ContainsKey(type))
                {
                    _countDownContainer[type].StartCountDown(remainTimes);
                }
                else
                {
                    // The child object is parented to this manager without keeping its world
                    // position, and its name carries the type.
                    GameObject go = new GameObject() { name = "CNBTimeLimitAdditionFunctionManager_" + type };
                    go.transform.SetParent(gameObject.transform, false);
                    CountDownUtil countDown = go.AddComponent<CountDownUtil>();
                    // Each lambda captures its own type, so every timer reports under the correct
                    // enum value.
                    countDown.OnCountDown += (long time) =>
                    {
                        if (OnAdditionFunctionRemainTimeChange != null)
                        {
                            OnAdditionFunctionRemainTimeChange(type, time);
                        }
                    };
                    countDown.OnCountDownFinish += () =>
                    {
                        Debug.Log("[CNBTimeLimitAdditionFunctionManager] : OnCountDownFinish type : " + type);
                        if (OnAdditionFunctionFinish != null)
                        {
                            OnAdditionFunctionFinish(type);
                        }
                    };
                    _countDownContainer.Add(type, countDown);
                    countDown.StartCountDown(remainTimes);
                }
            }
        }

        //关闭所有功能倒计时
        public void StopAllAdditionFunctionCountDown()
        {
            // Saves each running timer's remaining time to storage and stops it, so
            // StartAllAdditionFunctionCountDown can resume it.
            StopAdditionFunctionCountDown(DoubleFunctionType.Coins);
            StopAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            StopAdditionFunctionCountDown(DoubleFunctionType.MagnetForce);
            StopAdditionFunctionCountDown(DoubleFunctionType.Shield);
        }
        //清空所有功能剩余时间
        public void ClearAllAdditionFunctionCountDown()
        {
            // Sets every running boost's remaining time to zero, both in storage and in its timer.
            ClearAdditionFunctionCountDown(DoubleFunctionType.Coins);
            ClearAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            ClearAdditionFunctionCountDown(DoubleFunctionType.MagnetForce);
            ClearAdditionFunctionCountDown(DoubleFunctionType.Shield);
        }

        //重新开始所有额外功能
        public void StartAllAdditionFunctionCountDown()
        {
            // Resumes every boost from its timer's current value, or builds a timer if none exists
            // yet.
            StartAdditionFunctionCountDown(DoubleFunctionType.Coins);
            StartAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            StartAdditionFunctionCountDown(DoubleFunctionType.MagnetForce);
            StartAdditionFunctionCountDown(DoubleFunctionType.Shield);
        }

        //关闭功能计时器，保存剩余时间进磁盘，等待下次复活
        private void StopAdditionFunctionCountDown(DoubleFunctionType type)
        {
            // Acts only on a timer with time left; a type with no timer, or with zero time, leaves
            // storage untouched.
            if (_countDownContainer.ContainsKey(type) && _countDownContainer[type].GetRemainTime() > 0)
            {
                SetAdditionFunctionRemainTimeDisc(type, _countDownContainer[type].GetRemainTime());
                // Passes false here, whereas ClearAdditionFunctionCountDown passes true.
                _countDownContainer[type].StopCountDown(false);
            }
        }

        //清空功能倒计时，移除磁盘计时
        private void ClearAdditionFunctionCountDown(DoubleFunctionType type)
        {
            if (_countDownContainer.ContainsKey(type) && _countDownContainer[type].GetRemainTime() > 0)
            {
                SetAdditionFunctionRemainTimeDisc(type, 0);//清空磁盘计时
                _countDownContainer[type].StopCountDown(true);//清空游戏计时
                // Zeroes the timer as well, because later queries read the timer's value and would
                // otherwise return its old remainder.
                _countDownContainer[type].SetRemainTime(0);//重置游戏剩余时间
            }
        }

        //重新开始功能计时器
        private void StartAdditionFunctionCountDown(DoubleFunctionType type)
        {
            if (_countDownContainer.ContainsKey(type))
            {
                // For an existing timer this returns the timer's own remainder (and writes it to
                // storage), so the timer restarts where it stopped.
                long time = CheckStorageAndDiscRemainTimes(type);
                _countDownContainer[type].StartCountDown(time);
            }
            else
            {
                // With no timer, CheckCountDown creates one only if the stored remainder is above
                // zero.
                CheckCountDown(type);
            }
        }

        //额外功能剩余时间(单位S)
        public long AdditionFunctionRemainSeconds(DoubleFunctionType type)
        {
            // All remaining-time reads go through the timer-first lookup, so every call also
            // writes the timer's value to storage.
            return CheckStorageAndDiscRemainTimes(type);
        }

        //额外功能增益倍数
        public float AdditionFunctionValue(DoubleFunctionType type)
        {
            // Returns 1 while inactive and 2 while any of the four types has time left.
            float retValue = 1f;
            long times = AdditionFunctionRemainSeconds(type);
            if (times > 0)
            {
                switch (type)
                {
                    case DoubleFunctionType.FireSpeed:
                        retValue = 2f;
                        break;
                    case DoubleFunctionType.Coins:
                        retValue = 2f;
                        break;
                    case DoubleFunctionType.MagnetForce:
                        retValue = 2f;
                        break;
                    case DoubleFunctionType.Shield:
                        retValue = 2f;
                        break;
                }
            }
            return retValue;
        }

        //额外功能生效最长时间
        private float AdditionFunctionEffectMaxMinutes(DoubleFunctionType type)
        {
            // Returns minutes; after the first call for a type, the cached dictionary value is
            // returned.
            float retMinute = 0;
            if (_maxDefaultRemianTime.ContainsKey(type))
            {
                retMinute = _maxDefaultRemianTime[type];
            }
            else
            {
                switch (type)
                {
                    case DoubleFunctionType.FireSpeed:
                        retMinute = 2;
                        break;
                    case DoubleFunctionType.Coins:
                        retMinute = 2;
                        break;
                    case DoubleFunctionType.MagnetForce:
                        retMinute = 2;
                        break;
                }
                _maxDefaultRemianTime.Add(type, retMinute);
            }
            return retMinute;
        }

        //对剩余时间增加时间
        public void AddAdditionFunctionTime(DoubleFunctionType type, float count, bool needCountDown = true)
        {
            // count is in minutes. Example: 90 s left plus count 1.5 gives 90 + 90 = 180 s;
            // fractional seconds are truncated by the cast.
            long remainSecond = AdditionFunctionRemainSeconds(type);
            if (remainSecond > 0)
            {
                long time = (long)(remainSecond + count * 60);
                SaveTimeToDiscAndRefreshCountDown(type, time, needCountDown);
                Debug.Log("[CNBTimeLimitAdditionFunctionManager] : add time " + AdditionFunctionRemainSeconds(type));
            }
            else
            {
                // Starts from zero rather than adding, and raises the start event with the new
                // duration (count 2 gives 120 s).
                long time = (long)(count * 60);
                SaveTimeToDiscAndRefreshCountDown(type, time, needCountDown);
                Debug.Log("[CNBTimeLimitAdditionFunctionManager] : set time " + AdditionFunctionRemainSeconds(type));
                if (OnAdditionFunctionStart != null)
                {
                    Debug.Log("[CNBTimeLimitAdditionFunctionManager] : OnAdditionFunctionStart type : " + type);
                    OnAdditionFunctionStart(type, (long)(count * 60));
                }
            }
            // When true, CheckCountDown restarts an existing timer with the value just saved, or
            // creates a timer; when false, the timer is only updated, and listeners get a single
            // change notification.
            if (needCountDown)
            {
                CheckCountDown(type);
            }
            else if (OnAdditionFunctionRemainTimeChange != null)
            {
                OnAdditionFunctionRemainTimeChange(type, AdditionFunctionRemainSeconds(type));
            }

        }

        //检查额外功能剩余时间（计时器优先使用）
        private long CheckStorageAndDiscRemainTimes(DoubleFunctionType type)
        {
            // The stored value is only a fallback; when a timer exists, its value overwrites
            // storage and is returned.
            long retTime = GetAdditionFunctionRemainTimeDisc(type);
            if (_countDownContainer.ContainsKey(type))
            {
                long remainTime = _countDownContainer[type].GetRemainTime();
                SetAdditionFunctionRemainTimeDisc(type, remainTime);
                retTime = remainTime;
            }
            return retTime;
        }

        //保存剩余时间并刷新计时器
        private void SaveTimeToDiscAndRefreshCountDown(DoubleFunctionType type, long time, bool needFresh = true)
        {
            //保存时间并刷新时间
            SetAdditionFunctionRemainTimeDisc(type, time);
            // needFresh true restarts the countdown from time; false only sets the value, without
            // calling StartCountDown.
            if (_countDownContainer.ContainsKey(type))
            {
                if (needFresh)
                {
                    _countDownContainer[type].StartCountDown(time);
                }
                else
                {
                    _countDownContainer[type].SetRemainTime(time);
                }
            }
        }

        /// <summary>
        /// Only pausing triggers a flush; resuming does nothing here, so the offline deduction
        /// happens only in StartCheckCountDown.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                ApplicationQuit();
            }
        }

        /// <summary>
        /// For each type, it syncs timer time to storage and then stamps the current time, whether
        /// or not that boost is active.
        /// </summary>
        private void ApplicationQuit()
        {
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.Coins);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.Coins, TimeUtils.GetCurrentUTSeconds());

            CheckStorageAndDiscRemainTimes(DoubleFunctionType.FireSpeed);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.FireSpeed, TimeUtils.GetCurrentUTSeconds());

            CheckStorageAndDiscRemainTimes(DoubleFunctionType.MagnetForce);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.MagnetForce, TimeUtils.GetCurrentUTSeconds());

            CheckStorageAndDiscRemainTimes(DoubleFunctionType.Shield);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.Shield, TimeUtils.GetCurrentUTSeconds());
        }

        private void OnDestroy()
        {
            ApplicationQuit();
        }
        //Set and Get
        //额外功能磁盘时间
        private void SetAdditionFunctionRemainTimeDisc(DoubleFunctionType type, long value)
        {
            SaveValue(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME + type, value.ToString());
        }
        private long GetAdditionFunctionRemainTimeDisc(DoubleFunctionType type)
        {
            // Values are stored as strings; a missing key gives "0", and a non-numeric value would
            // make long.Parse throw.
            return long.Parse(GetValue(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME + type, 0.ToString()));
        }

        //额外功能离线时间
        private void SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType type, long value)
        {
            SaveValue(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME + type, value.ToString());
        }
        private long GetAdditionFunctionOfflineTimeDisc(DoubleFunctionType type)
        {
            // Defaults to the current time, so a type that has never been stamped gets a zero
            // offline duration.
            return long.Parse(PlayerPrefs.GetString(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME + type, TimeUtils.GetCurrentUTSeconds().ToString()));
        }

        private void SaveValue<T>(string key, T value)
        {
            Singleton<CNBPrefsHelper>.Instance.SaveValue(key, value);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return Singleton<CNBPrefsHelper>.Instance.GetValue(key, defaultValue);
        }
    }
}
