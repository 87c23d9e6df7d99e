/*
 * Owns the player's gun carriage. It builds the model child from the current cannon skin prefab,
 * passes fire, colour and shield calls on to that model, and switches every descendant between the
 * normal and invincible layers. Shield start and finish events from
 * CNBTimeLimitAdditionFunctionManager both go to ChangeAdditionFunction, which reads the current
 * Shield value and then either shows the shield or resets through Init. oPosition is captured in
 * Start and shifted by the Y-position methods; CNBGunCarriageMoveController reads it as the
 * resting Y outside Plane mode. Show(false) marks death: it stops input and firing, freezes time,
 * and ends the game after a delay.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using BelmeRix;
using CNBUtil;
using CNBData;

namespace BelmeRix
{
    public class CNBGunCarriage : MonoSingleton<CNBGunCarriage>
    {
        /// <summary>
        /// Model component of the spawned skin. It stays null until CreatGamePlane runs, and most
        /// methods that pass work on to it do nothing while it is null.
        /// </summary>
        private BelmeRixGunCarriage.CNBGunCarriageModel _curGunCarriageModel;
        private Dictionary<string, GameObject> _allObjects;
        /// <summary>
        /// Local position recorded in Start. Its y is the resting height the move controller
        /// targets in non-Plane modes, and the two Y-position methods below rewrite it.
        /// </summary>
        public Vector3 oPosition;
        /// <summary>
        /// Fixed base for the Y-position methods, so repeated SetGunCarriageYPosition calls stay at
        /// the Start height minus 80 instead of sinking another 80 each time.
        /// </summary>
        float oPositionY;

        /// <summary>
        /// Set by Show to the opposite of its flag, but only when a model exists.
        /// </summary>
        public bool isDead = false;

        private void Awake()
        {
            // Assigned in Awake so the singleton already refers to this component when other
            // objects run their Start.
            instance = this;
            this.Init();

            // Applies the current Shield state once, before the event subscriptions in Start
            // exist. No model exists yet, so only the layer change in HasShield or Init has any
            // effect here.
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Shield);

        }

        private void Start()
        {
            // Start and finish both lead to ChangeAdditionFunction, which re-reads the live value
            // instead of trusting the event. OnDestroy removes these same handlers.
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;

            this.oPosition = this.gameObject.transform.localPosition;
            this.oPositionY = this.oPosition.y;
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;

        }

        private void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }

        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }



        /// <summary>
        /// Only Shield is handled; other types pass through the switch untouched. A Shield value of
        /// 2 moves the carriage to the invincible layer with the shield shown. Any other value
        /// resets through Init, which also calls ClearAllAdditionFunctionCountDown once a model
        /// exists.
        /// </summary>
        private void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            switch (type)
            {
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Shield:
                    if (MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Shield) == 2)
                    {
                        HasShield();
                    }
                    else
                    {
                        Init();
                    }
                    break;
            }
        }


        public void Init()
        {
            // Init also runs from Awake, the Shield check and the Invincible callback. With a
            // model present it hides the shield and clears the countdowns before restoring the
            // normal layer and colour.
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.ShowShield(false);
                MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.ClearAllAdditionFunctionCountDown();
            }
            ChangeLayer(BelmeRixController.CNBGunCarriageLayer);
            ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor, true);
        }

        public void HasShield()
        {
            // HasShield and LevelUp both switch to the invincible layer; Init switches back. The
            // shield is shown only once a model exists.
            ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.ShowShield(true);
            }
        }

        public void LevelUp()
        {
            ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
        }

        /// <summary>
        /// 改变炮台的Y坐标
        /// </summary>
        public void SetGunCarriageYPosition()
        {
            switch (MonoSingleton<BelmeRixController>.Instance.CurGameMode)
            {
                case BelmeRixModeConfig.BelmeRixModeType.Plane:
                    break;
                default:
                    // In non-Plane modes this lowers the resting Y by 80 from the Start value, for
                    // example -500 becomes -580. The move controller's target Y follows. Plane
                    // mode leaves oPosition alone because its Y follows the finger.
                    this.oPosition = new Vector3(this.oPosition.x, this.oPositionY - 80f);
                    break;
            }

        }

        /// <summary>
        /// 恢复到一开始的炮台Y坐标
        /// </summary>
        public void InitGunCarriageYPosition()
        {
            switch (MonoSingleton<BelmeRixController>.Instance.CurGameMode)
            {
                case BelmeRixModeConfig.BelmeRixModeType.Plane:
                    break;
                default:
                    // Restores the Start height in every mode except Plane.
                    this.oPosition = new Vector3(this.oPosition.x, this.oPositionY);
                    break;
            }
        }


        public void MoveGunCarriage(float positionX, float positionY, bool needWheelRotate, bool isLocalPosition = true,bool ignoreTimeScale = false)
        {
            this._allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            // Direct assignment happens only for a local move without wheel rotation. Every other
            // case goes to the move controller with moveImmediately and ignoreGameStatus forced
            // true, so the carriage eases there even when the status is not Gaming.
            if (!needWheelRotate && isLocalPosition)
            {
                this.gameObject.transform.localPosition = new Vector3(positionX, positionY);
            }
            else
            {
                GetComponent<CNBGunCarriageMoveController>().MoveGunCarriage(positionX, positionY, true, true, isLocalPosition, ignoreTimeScale);
            }
        }

        public void Invincible()
        {
            if (_curGunCarriageModel != null)
            {
                // The model calls this back when its invincible phase ends, and Init then restores
                // the normal layer and colour.
                _curGunCarriageModel.Invincible(() =>
                {
                    Init();
                });
            }
        }

        public void ChangeGunCarriageColor(Color changeColor, bool needChangeImmediately = true)
        {
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.ChangeGunCarriageColor(changeColor, needChangeImmediately);
            }
        }


        public void StartFire(bool loop)
        {
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.StartFire(loop);
            }
        }

        public void StopFire()
        {
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.StopFire();
            }
        }

        /// <summary>
        /// 实例化飞机皮肤
        /// </summary>
        public void CreatGamePlane()
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // this loop and every old child is removed.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }

            // The skin ID is appended to the prefab path, so skin 3 loads
            // "GunCarriageModel/CNBGunCarriageModel3".
            _curGunCarriageModel = AssetUtils.AddViewByPrefab(AssetUtils.GetGame("GunCarriageModel/CNBGunCarriageModel" + CNBDataMananger.Instance.CurrentCannonSkinID.ToString()), this.gameObject).GetComponent<BelmeRixGunCarriage.CNBGunCarriageModel>();
            // Clears isDead, re-enables dragging and activates the new model.
            Show(true);
        }

        /// <summary>
        /// 改变炮台图层
        /// </summary>
        /// <param name="layer"></param>
        public void ChangeLayer(int layer)
        {
            // The layer is set on each object collected now, so objects added later keep their
            // prefab layer until the next call.
            var Objects = GameUIUtils.CollectAllGameObjects(gameObject);
            foreach (var obj in Objects)
            {
                obj.Value.gameObject.layer = layer;
            }
        }

        /// <summary>
        /// 开局动画
        /// </summary>
        /// <param name="action"></param>
        public void AnimToTop(Action action)
        {
            Sequence seq = DOTween.Sequence();
            // Rises to 200 units past ScreenBorderSize.y over 1.5 seconds with an InBack ease,
            // then the callback runs.
            seq.Append(this.transform.DOLocalMoveY(BelmeRixDataSetting.ScreenBorderSize.y + 200f, 1.5f).SetEase(Ease.InBack));
            seq.AppendCallback(() => {
                if (action != null) action();
            });
            // Runs on unscaled time, so the intro still plays if Time.timeScale is 0.
            seq.SetUpdate(true);
        }

        /// <summary>
        /// 炮台的显示和隐藏(主要用于死亡)
        /// </summary>
        public void Show(bool show)
        {
            if (_curGunCarriageModel != null)
            {
                // Without a model nothing changes, not even isDead.
                isDead = !show;
                GetComponent<CNBGunCarriageMoveController>().canMove = show;
                if (!show)
                {
                    CNBBulletLauncher.Instance.StopFire();
                    this.ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageChangeColor, false);
                    // Freezes the game for the death pause. The delayed action sets timeScale back
                    // to 1 before calling GameOver(true).
                    Time.timeScale = 0f;
                    StartCoroutine(CNBCoroutineUtil.DelayAction(1.8f, () =>
                    {
                        Time.timeScale = 1f;
                        MonoSingleton<BelmeRixController>.Instance.GameOver(true);
                    }));
                }
                else
                {
                    // Showing reactivates the model. Hiding leaves it active, and
                    // LaunchPlaneBoomEffect is what deactivates it.
                    _curGunCarriageModel.gameObject.SetActive(show);
                }
            }
        }

        public void LaunchPlaneBoomEffect()
        {
            // Hides the model and spawns the explosion at the carriage's world position.
            this._curGunCarriageModel.gameObject.SetActive(false);
            MonoSingleton<CNBEffectLauncher>.Instance.LaunchPlaneBoomEffect(this.transform.position);
        }

        public void SetGunCarriageActive(bool show)
        {
            this._curGunCarriageModel.gameObject.SetActive(show);
        }
    }
}
