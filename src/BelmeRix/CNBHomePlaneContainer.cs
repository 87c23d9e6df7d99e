/*
 * Shows one cannon skin on the home or store screen and starts a game from it. Awake picks the
 * selectable ids (all ids in the store, only unlocked ones elsewhere) and spawns a CNBUIPlaneItem
 * for the current skin. setPlane replaces that item and records the current skin's index in the
 * list. OnReadyToStarGame flies the container off-screen and plays the transition mask. It then
 * starts the game, swaps views and puts the container back.
 */
using CNBRoot;
using CNBData;
using CNBUtil;
using CNBView;
using TalreTia;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
    public class CNBHomePlaneContainer : MonoBehaviour
    {
        [HideInInspector]
        public List<int> PlaneIdList = new List<int>();

        [HideInInspector]
        public int CurPlaneIdIndex = 0;

        private CNBUIPlaneItem plane;

        //是否是商店中的
        public bool isStore;

        private void Awake()
        {
            InitPlaneIDList();
            setPlane();
        }

        private void OnDestroy()
        {
            // Called in every mode, although only the store path registers this observer.
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnCannonPropertyUpgrade");
        }


        public void InitPlaneIDList()
        {
            if (isStore)//在商城中必须是全部开放状态
            {
                PlaneIdList = CNBSkinManager.Instance.CannonAllIdList;
                NotificationCenter.DefaultCenter.AddObserver(this, "OnCannonPropertyUpgrade");
            }
            else
            {
                PlaneIdList = CNBSkinManager.Instance.GetCannonUnlockId();
            }
        }

        public void OnCannonPropertyUpgrade()
        {
            // Takes a pooled effect and parents it here without keeping its world position. It
            // plays the effect and returns it to the pool after 2 seconds.
            var effect = TrashMan.spawn("upgradeEffect", new Vector3(0, 0));
            var effectTran = effect.transform;
            effectTran.SetParent(transform, false);
            effectTran.localScale = Vector3.one;
            effect.GetComponent<ParticleSystem>().Play();
            TrashMan.despawnAfterDelay(effect.gameObject, 2f);
        }

        /// <summary>
        /// 设置车皮
        /// </summary>
        public void setPlane(int planeId = -1)
        {
            if (plane != null)
            {
                Destroy(plane.gameObject);
            }
            plane = Object.Instantiate(AssetUtils.GetGame("CNBUIPlaneItem"), transform).GetComponent<CNBUIPlaneItem>();
            
            // -1 selects the current skin. The index below always tracks the current skin, so
            // setPlane(5) shows skin 5 while CurPlaneIdIndex still points at the current skin.
            plane.Init((planeId == -1) ? CNBDataMananger.Instance.CurrentCannonSkinID.ToString() : planeId.ToString(), isStore);

            // FindIndex gives -1 when the current skin is not in PlaneIdList, and GetCurPlaneId
            // then throws ArgumentOutOfRangeException.
            CurPlaneIdIndex = PlaneIdList.FindIndex((int id) => { return CNBDataMananger.Instance.CurrentCannonSkinID == id; });
        }

        public void OnReadyToStarGame()
        {
            NotificationCenter.DefaultCenter.PostNotification(this,BelmeRixNotificationConst.OnReadyToStarGame);

            // Saved because the tween moves the container off-screen; the transition callback puts
            // it back.
            Vector3 planesContainerPos = transform.localPosition;
            CNBMaskUtil.ShowMask();
            // The mask stays up during the 1.5-second rise and closes only once the transition
            // mask's callback runs.
            transform.DOLocalMoveY(BelmeRixDataSetting.ScreenBorderSize.y + 200f, 1.5f).SetEase(Ease.InBack).OnComplete(()=>{
                CNBTransitionMask.Instance.PlayOnce(()=>{//进行场景加载(切换遮罩),场景加载完成后回调开始游戏
                    CNBMaskUtil.CloseMask();
                    MonoSingleton<BelmeRixController>.Instance.GameStart();
                    WindowManager.CloseView("HomeView/CNBHomeView");
                    WindowManager.ShowView("CNBScoreView", 10);
                    this.transform.localPosition = planesContainerPos;
                });
            });
        }

        public void StopFire()
        {
            plane. Plane.StopFire();
        }

        public void StartFire()
        {
            plane.Plane.StartFire(true);
        }

        public int GetCurPlaneId()
        {
            return PlaneIdList[CurPlaneIdIndex];
        }
    }
}
