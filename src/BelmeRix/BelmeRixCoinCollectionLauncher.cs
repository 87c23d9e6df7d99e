/*
 * Turns a brick's destruction into coin and gem pickups. BaseLaunch (reached through Launch or
 * GoldenLaunch) and the coroutine RealLaunch ask BelmeRixDataSetting for the coin total and gem
 * list at the brick launcher's current progress. They split the total into pickups, scale the
 * pickup count by the Coins bonus, and hand each batch to LaunchSeveralItems. That method spawns
 * pooled BelmeRixCoinCollection objects under this transform through the main-thread queue. The
 * object also registers itself as the singleton and exposes the icon that pickups fly to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CNBData;
using UnityEngine;

namespace BelmeRix
{
    public class BelmeRixCoinCollectionLauncher : MonoSingleton<BelmeRixCoinCollectionLauncher>
    {
        private Dictionary<string, GameObject> _allObjects;
        private bool _additionFunctionValueHasMagnet;
        
        public enum DropType
        {
            Coin = 1,
            Gem,
        }
        
        /// <summary>
        /// Pickup-count multiplier from the Coins bonus, 1 until Awake reads the manager; counts
        /// are multiplied by it and then truncated to int.
        /// </summary>
        private float _additionFunctionValue = 1;  //加成的值
        
        /// <summary>
        /// Denominations are walked from last to first; with the single entry 5, each loop below
        /// runs exactly once.
        /// </summary>
        private readonly List<int> _coinValueList = new List<int>()
        {
            5,
        };

        void Awake()
        {
            // Registers this object as the MonoSingleton instance that pickups use to reach
            // GetCoinIcon.
            instance = this;
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            // Reads both bonus values up front, because the subscriptions in Start only report
            // later changes.
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins);
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce);
        }
        
        void Start()
        {
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
        }
        
        void OnDestroy()
        {
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
        }
        
        private void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }

        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }
        
        private void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins)
            {
                _additionFunctionValue = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins);
                Debug.Log("[GameCoinCollectionLauncher] : _additionFunctionValue -> " + _additionFunctionValue);
            }
            
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce)
            {
                _additionFunctionValueHasMagnet = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce) == 2;
                Debug.Log("[GameCoinCollectionLauncher] : _additionFunctionValueHasMagnet -> " + _additionFunctionValueHasMagnet);
            }
        }

        public void BaseLaunch(Vector2 position, int multiple = 1)
        {
            // A result of 0 falls back to multiple, so each call drops at least one coin's worth.
            var totalCoinValue = BelmeRixDataSetting.GetBrickSplitDropCoinTotalValueByPercent(MonoSingleton<CNBBrickLauncher>.Instance.SmallBrickCrashProcess()) * multiple;

            totalCoinValue = totalCoinValue == 0 ? multiple : totalCoinValue;
            
            Debug.Log("[GameCoinCollectionLauncher] : drop coin :-> " + totalCoinValue);

            for (int i = _coinValueList.Count - 1; i >= 0; i--)
            {
                int forCount, forValue, collectionCount;

                // Example with the Coins bonus at 1: a total of 12 gives forCount 12 / 5 = 2, so 2
                // pickups worth 5 launch and the total becomes 2; a total of 3 gives forCount 0,
                // so one pickup worth 3 launches.
                if (multiple == 1)
                {
                    forCount = totalCoinValue / _coinValueList[i];
                    forValue = forCount == 0 ? totalCoinValue : _coinValueList[i];
                    forCount = forCount == 0 ? 1 : forCount;
                    // The cast truncates: 3 pickups at a multiplier of 1.5 become 4.
                    collectionCount = (int)(forCount * _additionFunctionValue);
                }
                else
                {
                    // Multiplied drops always split into 5 pickups worth total / 5, truncated:
                    // with multiple 33 and a total of 132 that is 5 pickups worth 26, or 10 if the
                    // Coins bonus is 2.
                    forCount = 5;
                    forValue = totalCoinValue / 5;
                    collectionCount = (int)(forCount * _additionFunctionValue);
                }

                LaunchSeveralItems(DropType.Coin, collectionCount, forValue, position);
           
                totalCoinValue %= _coinValueList[i];
                    
                if (totalCoinValue <= 0)
                {
                    break;
                }
            }
            
            var listGems = BelmeRixDataSetting.GetBrickSplitDropGemByPercent(MonoSingleton<CNBBrickLauncher>.Instance.SmallBrickCrashProcess());

            if (listGems.Count > 0)
            {
                Debug.Log("[GameCoinCollectionLauncher] : drop gem :-> " + listGems.Count);

                // Each gem becomes its own single pickup, with its value cast from the list entry
                // to int.
                listGems.ForEach((gemValue =>
                {
                    LaunchSeveralItems(DropType.Gem, 1, (int)gemValue, position);
                }));
            }
        }
        
        public void Launch(Vector2 position)
        {
            BaseLaunch(position);
        }

        /// <summary>
        /// Golden drop: BaseLaunch with multiple 33, which also takes the fixed five-way split.
        /// </summary>
        public void GoldenLaunch(Vector2 position)
        {
            BaseLaunch(position, 33);
        }

        /// <summary>
        /// Coroutine form of the coin drop without a multiple or the zero fallback: each
        /// denomination launches total / value pickups of that value, scaled by the Coins bonus,
        /// and it yields a frame between denominations. A total below 5 launches no coin pickups.
        /// </summary>
        public IEnumerator RealLaunch(Vector2 position)
        {
            var totalCoinValue = BelmeRixDataSetting.GetBrickSplitDropCoinTotalValueByPercent(MonoSingleton<CNBBrickLauncher>.Instance.SmallBrickCrashProcess());

            Debug.Log("[GameCoinCollectionLauncher] : drop coin :-> " + totalCoinValue);
            
            for (int i = _coinValueList.Count - 1; i >= 0; i--)
            {
                var collectionCount = totalCoinValue / _coinValueList[i];
                var curCollectionCount =  (int)(collectionCount * _additionFunctionValue);
                
                LaunchSeveralItems(DropType.Coin, curCollectionCount, _coinValueList[i], position);
                
                totalCoinValue %= _coinValueList[i];
                

                if (totalCoinValue <= 0)
                {
                    break;
                }
                
                yield return null;
            }
            
            var gems = BelmeRixDataSetting.GetBrickSplitDropGemByPercent(MonoSingleton<CNBBrickLauncher>.Instance.SmallBrickCrashProcess());

            if (gems.Count > 0)
            {
                Debug.Log("[GameCoinCollectionLauncher] : drop gem :-> " + gems.Count);

                gems.ForEach((gemValue =>
                {
                    LaunchSeveralItems(DropType.Gem, 1, (int)gemValue, position);
                }));
            }
        }

        /// <summary>
        /// isLeft, 0 or 1, is drawn once per call and shared by every pickup in the batch; each
        /// spawn is queued on Loom's main-thread queue, so pickups appear when that queue runs, not
        /// during this call.
        /// </summary>
        private void LaunchSeveralItems(DropType type, int count, int coinValue, Vector2 position)
        {
            System.Random ran = new System.Random();
            int isLeft = ran.Next(0, 2);
            
            for (int i = 0; i < count; i++)
            {
                Loom.QueueOnMainThread(() =>
                {                    
                    var coinCollection = TrashMan.spawn(BelmeRixViewConst.CoinCollection, position, default(Quaternion));
                    // SetParent with worldPositionStays false keeps the local position values, so
                    // position acts as an offset from this launcher rather than as a world point.
                    coinCollection.transform.SetParent(transform, false);
                                        
                    coinCollection.GetComponent<BelmeRixCoinCollection>().Launch(type, coinValue, isLeft);
                });
            }
        }

        /// <summary>
        /// Clears spawned pickups: child 0 is kept, and despawn is called childCount - 1 times on
        /// whatever object sits at index 1.
        /// </summary>
        public void Init()
        {
            var childCount = transform.childCount;
            
            if (childCount > 0)
            {
                for (int i = 1; i < childCount; i++)
                {
                    TrashMan.despawn(transform.GetChild(1).gameObject);
                }
            }
        }

        /// <summary>
        /// AddCoin tweens pickups to this child's world position, so the launcher needs a child
        /// named "icon".
        /// </summary>
        public GameObject GetCoinIcon()
        {
            return _allObjects["icon"];
        }
    }
}
