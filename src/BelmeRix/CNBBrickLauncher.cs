/*
 * Singleton that owns the live balls and the shared tuning data. Every ball is a direct child of
 * this transform, so counting, listing and the "none left" check all walk the children. Start,
 * stop, crash callbacks and scene clearing are passed to a CNBPlaneMode, which Awake adds.
 * BricksColorChangeLimit and BrickColorList are read together by index when balls choose their
 * colour. BrickLaunchOutsideTrigger is switched by a ball during its drift window.
 */
using System.Collections.Generic;
using CNBRoot;
using CNBView;
using UnityEngine;

namespace BelmeRix
{
    public class CNBBrickLauncher : MonoSingleton<CNBBrickLauncher>
    {
        [HideInInspector]
        public float[] BricksColorChangeLimit;

        // 砖块颜色
        public List<string> BrickColorList = new List<string>
        {
            "#00FF08",
            "#0CE9DE",
            "#0142FF",
            "#FF00BC",
            "#FF0400",
            "#FFCD00"
        };

        [HideInInspector]
        public List<string> BrickDiamondColorList = new List<string>
        {
            "#0BC025",
            "#05C7D6",
            "#0143FF",
            "#8715D3",
            "#E509BC",
            "#FC4303"
        };

        [HideInInspector]
        public List<string> BrickDiamondBlurColorList = new List<string> {
            "#00FF49",
            "#03EAFF",
            "#14BBFF",
            "#C300FF",
            "#FF00BB",
            "#FEDD04"
        };

        [HideInInspector]
        public int MaxSmallBrickCount;

        BelmeRixModeBase gameModeBase;

        [HideInInspector]
        public bool BrickLaunchOutsideTrigger = true;

        void Awake()
        {
            // Sets the singleton instance here so that balls and other scripts can reach it from
            // their first frame.
            instance = this;
            gameModeBase = gameObject.AddComponent<BelmeRixMode.CNBPlaneMode>();
        }

        public void Init()
        {
            gameModeBase.Init();
        }

        // 获得当前场景中所有砖块总的份量（以小砖块的数量为参考，2^(大砖块剩余多少小的就是几)）
        public int GetSceneAllSmallBricks()
        {
            // Adds 2^LeftSplitCount for each child, so children with LeftSplitCount 0, 2 and 3
            // give 1 + 4 + 8 = 13. Every child must have a CNBBrickBase.
            int res = 0;
            var allBricksCount = transform.childCount;
            for (int i = 0; i < allBricksCount;i++)
            {
                res += (int)Mathf.Pow(2, transform.GetChild(i).GetComponent<CNBBrickBase>().LeftSplitCount);
            }

            return res;
        }

        public float SmallBrickCrashProcess()
        {
            return BelmeRixController.Instance.CurUpGradeProcess;
        }

        public void StartLaunch()
        {
            // Shows the wave banner first. The mode starts launching only when the view's callback
            // runs.
            WindowManager.ShowView("BelmeRixTipView", 10).GetComponent<BelmeRixTipView>().Init("WAVE 1/3", 2f, false, () => { gameModeBase.StartLaunch(); });
        }

        public void ReStartLaunch()
        {
            gameModeBase.ReStartLaunch();
        }

        public void StopLaunch()
        {
            gameModeBase.StopLaunch();
        }

        // 当小砖块没有时调用
        public void AfterSmallBricksCrash()
        {
            gameModeBase.AfterSmallBricksCrash();
 
        }
        // 大砖块分裂完成后的操作
        public void AfterBigBricksCrash(CNBBrickBase cnbBBrick, Vector3 position)
        {
            gameModeBase.AfterBigBricksCrash(cnbBBrick, position);
        }

        /// <summary>
        /// 把场景中的所有砖块清除（销毁）并播放动画
        /// </summary>
        public void ClearScene()
        {
            gameModeBase.ClearScene();
        }

        public void ClearSceneDistance(Vector3 position)
        {
            gameModeBase.ClearSceneInDistance(position);
        }

        public List<GameObject> GetAllBrick()
        {
            List<GameObject> brickList = new List<GameObject>();
            var count = transform.childCount;
            // Returns an empty list when there are no children. The list is a new snapshot, so
            // later spawns or despawns do not change it.
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    brickList.Add(transform.GetChild(i).gameObject);
                }
            }
            return brickList;
        }

        public bool IsPlaneAboveAllBalls()
        {
            // True only when no ball objects remain as children.
            return transform.childCount == 0;
        }
    }
}
