/*
 * Spawns falling power-up tools at brick positions and clears them again. LaunchFromNormalBrick
 * rolls a small chance that depends on the level and then calls Launch. Launch picks the tool type
 * from the game mode and from the cap that InitRandomNum sets. Each tool is spawned on the main
 * thread through Loom, taken from the TrashMan pool and parented under this launcher, so Init and
 * ClearScene can despawn every tool parented here. Each tool also gets a magnet flag that follows
 * the magnet time-limit bonus: it is read in Awake and refreshed on the manager's start and finish
 * events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CNBData;

namespace BelmeRix
{
    public class BelmeRixToolsLauncher : MonoSingleton<BelmeRixToolsLauncher>
    {

        /// <summary>
        /// Filled once in Awake with the GameObjects found under this launcher's hierarchy.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;

        private float _additionFunctionValue = 1;

        /// <summary>
        /// True only while the manager reports a magnet bonus value of exactly 2. It is handed to
        /// every launched tool.
        /// </summary>
        private bool _additionFunctionValueHasMagnet = false;

        System.Random rand;

        /// <summary>
        /// Exclusive upper bound for the Plane-mode type roll. It is also the success threshold,
        /// out of 200, for LaunchFromNormalBrick. It starts at 3 and can reach 10 through
        /// InitRandomNum.
        /// </summary>
        private int maxNum = 3;

        private void Awake()
        {
            instance = this;
            rand = new System.Random();
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            // Reads the magnet state once at startup, so the flag is correct before any start or
            // finish event arrives.
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce);
        }

        void Start()
        {
            // Start and finish both route to the same method, because it re-reads the manager's
            // current value instead of relying on which event fired.
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;           
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
        }

        void OnDestroy()
        {
            // Unsubscribing here stops the manager from calling back into a destroyed launcher.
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
            //暂时磁铁特殊处理
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce)
            {
                // Other bonus types are ignored. For MagnetForce, the flag is re-read from the
                // manager's current value, so the same code handles both the start and the end of
                // the bonus.
                _additionFunctionValueHasMagnet = CNBTimeLimitAdditionFunctionManager.Instance.
                                  AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce) == 2;
                Debug.Log("[GameCoinCollectionLauncher] : _additionFunctionValueHasMagnet -> " + _additionFunctionValueHasMagnet);
            }
        }

        public bool LaunchFromNormalBrick(Vector2 position)
        {
            // The roll gives 1 to 200, so the chance is maxNum out of 200. For example, with
            // maxNum 3 it is 1.5%, and with maxNum 10 it is 5%.
            int resultNum = rand.Next(1, 201);
            if (MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel >= 5 && resultNum <= maxNum)
            {
                // A gravityScale of 0 is passed here, unlike the default of 8 for direct calls to
                // Launch.
                Launch(position, 0);
                return true;
            }
            return false;
        }

        public void InitRandomNum()
        {
            // Resets maxNum before adding the level bonuses, so repeated calls do not pile up. For
            // example, level 12 gives 3+2+2 = 7 and level 15 or higher gives 10.
            maxNum = 3;
            if (MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel >= 7)
            {
                maxNum += 2;
            }
            if (MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel >= 10)
            {
                maxNum += 2;
            }
            if (MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel >= 13)
            {
                maxNum += 2;
            }
            if (MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel >= 15)
            {
                maxNum += 1;
            }
        }

        public void Launch(Vector2 position, int gravityScale = 8)
        {
            if (MonoSingleton<BelmeRixController>.Instance.CurGameMode == BelmeRixModeConfig.BelmeRixModeType.Plane)
            {
                // Random.Next excludes its upper bound, so the roll runs from 1 to maxNum-1. With
                // maxNum 3 or 5 only shields can come out. Level 7 adds fire speed, level 10 adds
                // double coins, and the bomb (9) appears only once maxNum reaches 10.
                int resultNum = rand.Next(1, maxNum);
                // 0 or 1; it is passed to the tool as its side.
                int isLeft = rand.Next(0, 2);

                if (resultNum >= 1 && resultNum <= 2)
                {
                    // Spawning is queued onto the main thread. The magnet flag is read through
                    // this when the queued action runs, not when it is queued.
                    Loom.QueueOnMainThread(() =>
                    {
                        GameObject gameTool = TrashMan.spawn(BelmeRixViewConst.GameTool, position);
                        // worldPositionStays false keeps the tool's local values under this
                        // launcher. Being a child here is what lets Init and ClearScene find it
                        // later.
                        gameTool.transform.SetParent(this.transform, false);
                        gameTool.GetComponent<BelmeRixTool>().Launch(CNBSpinDataManager.SpinContentType.sheild, isLeft, _additionFunctionValueHasMagnet, gravityScale);
                    });
                    
                    return;
                }

                // Rolls 3 and 4 also give a shield, so shields take 4 of the 9 outcomes once
                // maxNum is 10.
                if (resultNum >= 3 && resultNum <= 4)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        GameObject gameTool = TrashMan.spawn(BelmeRixViewConst.GameTool, position);
                        gameTool.transform.SetParent(this.transform, false);
                        gameTool.GetComponent<BelmeRixTool>().Launch(CNBSpinDataManager.SpinContentType.sheild, isLeft, _additionFunctionValueHasMagnet, gravityScale);
                    });
                    
                    return;
                }

                if (resultNum >= 5 && resultNum <= 6)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        GameObject gameTool = TrashMan.spawn(BelmeRixViewConst.GameTool, position);
                        gameTool.transform.SetParent(this.transform, false);
                        gameTool.GetComponent<BelmeRixTool>().Launch(CNBSpinDataManager.SpinContentType.double_fire_speed, isLeft, _additionFunctionValueHasMagnet, gravityScale);
                    });
                    
                    return;
                }

                if (resultNum >= 7 && resultNum <= 8)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        GameObject gameTool = TrashMan.spawn(BelmeRixViewConst.GameTool, position);
                        gameTool.transform.SetParent(this.transform, false);
                        gameTool.GetComponent<BelmeRixTool>().Launch(CNBSpinDataManager.SpinContentType.double_coins, isLeft, _additionFunctionValueHasMagnet, gravityScale);
                    });
                    

                    return;
                }

                if (resultNum == 9)
                {

                    Loom.QueueOnMainThread(() =>
                    {
                        GameObject gameTool = TrashMan.spawn(BelmeRixViewConst.GameTool, position);
                        gameTool.transform.SetParent(this.transform, false);
                        gameTool.GetComponent<BelmeRixTool>().Launch(CNBSpinDataManager.SpinContentType.bomb, isLeft, _additionFunctionValueHasMagnet, gravityScale);
                    });
                    

                    return;
                }
            }
            else
            {
                // Outside Plane mode the cap is ignored. The roll gives 0 to 4: double coins 40%,
                // double fire speed 20%, magnet force 40%.
                int resultNum = rand.Next(0, 5);
                int isLeft = rand.Next(0, 2);
                switch (resultNum)
                {
                    case 0:
                    case 1:
                        Loom.QueueOnMainThread(() =>
                        {
                            GameObject gameTool = TrashMan.spawn(BelmeRixViewConst.GameTool, position);
                            gameTool.transform.SetParent(this.transform, false);
                            gameTool.GetComponent<BelmeRixTool>().Launch(CNBSpinDataManager.SpinContentType.double_coins, isLeft, _additionFunctionValueHasMagnet, gravityScale);
                        });
                        
                        break;
                    case 2:
                        Loom.QueueOnMainThread(() =>
                        {
                            GameObject gameTool = TrashMan.spawn(BelmeRixViewConst.GameTool, position);
                            gameTool.transform.SetParent(this.transform, false);
                            gameTool.GetComponent<BelmeRixTool>().Launch(CNBSpinDataManager.SpinContentType.double_fire_speed, isLeft, _additionFunctionValueHasMagnet, gravityScale);
                        });
                        
                        break;
                    case 3:
                    case 4:
                        Loom.QueueOnMainThread(() =>
                        {
                            GameObject gameTool = TrashMan.spawn(BelmeRixViewConst.GameTool, position);
                            gameTool.transform.SetParent(this.transform, false);
                            gameTool.GetComponent<BelmeRixTool>().Launch(CNBSpinDataManager.SpinContentType.magnet_force, isLeft, _additionFunctionValueHasMagnet, gravityScale);
                        });
                        
                        break;
                    default:
                        break;
                }
            }
        }

        #region 对象池接管以后删除对应GameObject
        public void Init()
        {
            // The count is read once and child 0 is taken on each pass. This relies on each
            // despawn moving that child out from under this transform, so that the next child
            // shifts into index 0.
            int childNum = transform.childCount;
            if (childNum > 0)
            {
                for (int i = 0; i < childNum; i++)
                {
                    TrashMan.despawn(transform.GetChild(0).gameObject);
                }
            }
        }

        //清理场景
        public void ClearScene()
        {
            // Same despawn loop as Init. It depends on each despawned tool leaving this
            // transform's children.
            int childNum = transform.childCount;
            if (childNum > 0)
            {
                for (int i = 0; i < childNum; i++)
                {
                    TrashMan.despawn(transform.GetChild(0).gameObject);
                }
            }
        }

        #endregion

    }  
}
