/*
 * A collectible power-up that flies onto the screen, waits to be caught by the gun carriage and
 * expires otherwise. Launch resets its per-launch state, picks the sprite for the current game
 * mode and sets its starting velocity. Update counts the time since launch; once
 * CoinCollectionExitTime has passed, it flashes the image and despawns the object through
 * TrashMan. Touching the gun carriage calls AddItem, which grants the item's effect by game mode
 * and despawns the object. Touching the bottom border despawns it with no effect.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BelmeRix
{
    public class BelmeRixTool : BelmeRixBaseObject
    {
        [SerializeField]
        public Image image;
        [SerializeField]
        public Image outside;
        private Rigidbody2D _rb;
        private Dictionary<string, GameObject> _allObjects;
        private CNBData.CNBSpinDataManager.SpinContentType itemType;
        /// <summary>
        /// Launch time in UTC milliseconds; 0 means no expiry timer is running, which is also the
        /// state before the first Launch.
        /// </summary>
        private long _appearTime = 0;
        private int _jumpTimes = 0;
        private bool hasMagnet;

        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            gameObject.layer = BelmeRixController.CNBCollectionLayer;
            GameObjectType = BelmeRixObjectType.Collection;
            _rb = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// isLeft is only compared with 1: 1 sends the item left, any other value right. With
        /// gravityScale 0 the item falls straight down at speed 10. Otherwise it gets a random
        /// horizontal speed of 10 to 16 and an upward speed of 12 to 40; for example isLeft 1, vel
        /// 12, up 20 gives (-12, 20). Per-launch fields are reset here, so the same object can be
        /// launched again after a despawn.
        /// </summary>
        public void Launch(CNBData.CNBSpinDataManager.SpinContentType type, int isLeft, bool bHasMagnet, int gravityScale)
        {
            if (outside != null)
            {
                // LocalAxisAdd adds 360° per loop, so the spin continues with no jump at the loop
                // seam. The spin of an earlier launch is killed first, so they do not add up.
                outside.transform.DOKill();
                outside.gameObject.transform.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
            }
            hasMagnet = bHasMagnet;
            _appearTime = TimeUtils.GetCurrentUTCMilliSeconds();
            _jumpTimes = 0;
            // Drag is zeroed so the launch velocity is not damped in flight.
            _rb.drag = 0;
            _rb.gravityScale = gravityScale;
            itemType = type;
            RefreshPhysicsInfo();
            RefreshUI();
            if (gravityScale == 0)
            {
                _rb.velocity = new Vector2(0,-10);
            }
            else
            {
                float vel = Random.Range(10f, 16f);
                float up = Random.Range(12f, 40f);
                _rb.velocity = new Vector2(isLeft == 1 ? -vel : vel, up);
            }
        }

        /// <summary>
        /// Sets the same layer as Awake, so every launch puts the object back on the collection
        /// layer.
        /// </summary>
        private void RefreshPhysicsInfo()
        {
            gameObject.layer = BelmeRixController.CNBCollectionLayer;
        }

        /// <summary>
        /// Plane mode draws icons from the Game sprite set, other modes from the Spin set; a type
        /// with no case keeps whatever sprite the Image already had.
        /// </summary>
        void RefreshUI()
        {
            if (MonoSingleton<BelmeRixController>.Instance.CurGameMode == BelmeRixModeConfig.BelmeRixModeType.Plane)
            {
                switch (itemType)
                {
                    case CNBData.CNBSpinDataManager.SpinContentType.double_coins: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_coins"); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.double_fire_speed: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Game","cnb_gametool_icon_fire"); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.magnet_force: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Game","cnb_gametool_icon_magnet"); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.sheild: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_shield"); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.bomb: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Game","cnb_gametool_icon_boom"); break;
                }
            }
            else
            {
                switch (itemType)
                {
                    case CNBData.CNBSpinDataManager.SpinContentType.double_coins: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_double_coins"); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.double_fire_speed: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Spin","cnb_spin_icon_double_fire_speed"); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.magnet_force: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Spin","cnb_spin_icon_magnet_force"); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.sheild: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Spin", "cnb_spin_icon_shield"); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.bomb: image.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("Spin","cnb_spin_icon_bomb"); break;
                }
            }

        }

        void Update()
        {
            // CoinCollectionExitTime is in seconds and is scaled to milliseconds to match the
            // clock, so 5 becomes 5000 ms. Clearing _appearTime before the coroutine starts makes
            // this fire once per launch instead of every frame.
            if (_appearTime != 0 && TimeUtils.GetCurrentUTCMilliSeconds() - _appearTime >= BelmeRixDataSetting.CoinCollectionExitTime * 1000f)
            {
                _appearTime = 0;
                StartCoroutine(CoinImageFlash(image, delegate
                {
                    TrashMan.despawn(gameObject);
                }));
            }
        }

        IEnumerator<WaitForSecondsRealtime> CoinImageFlash(Graphic target, Action end)
        {
            // Eight yoyo loops of 0.25 s take 2 s, the same as the wait below at time scale 1, and
            // the even loop count ends the tween at its starting alpha.
            target.DOFade(0, 0.25f).SetLoops(8, LoopType.Yoyo).SetEase(Ease.InQuint);
            yield return new WaitForSecondsRealtime(2);
            // Alpha is forced back to 1 so the image is fully visible when the object is launched
            // again.
            target.DOFade(1, 0);
            if (end != null)
            {
                end();
            }
        }

        /// <summary>
        /// Objects without a BelmeRixBaseObject are ignored; among borders only the bottom one
        /// removes the item, and any other border leaves it in play.
        /// </summary>
        void OnCollisionEnter2D(Collision2D other)
        {
            var baseObj = other.gameObject.GetComponent<BelmeRixBaseObject>();
            if (baseObj != null)
            {
                if (baseObj.GameObjectType == BelmeRixObjectType.GunCarriage)
                {
                    AddItem();
                }

                if (baseObj.GameObjectType == BelmeRixObjectType.Border)
                {
                    var border = baseObj as CNBBorder;
                    if (border != null)
                    {
                        if (border.BorderType == CNBBorderType.Bottom)
                        {
                            TrashMan.despawn(gameObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each timed power-up goes to CNBTimeLimitAdditionFunctionManager with an amount and a
        /// flag that is true only while the status is Gaming. In Plane mode all four timed types
        /// add 0.09; in other modes coins and magnet add 0.18 while fire speed and shield keep
        /// 0.09.
        /// </summary>
        private void AddItem()
        {
            if (MonoSingleton<BelmeRixController>.Instance.CurGameMode == BelmeRixModeConfig.BelmeRixModeType.Plane)
            {
                switch (itemType)
                {
                    case CNBData.CNBSpinDataManager.SpinContentType.double_fire_speed: MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed, 0.09f, MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.double_coins: MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins, 0.09f, MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.magnet_force: MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce, 0.09f, MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.sheild: MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Shield, 0.09f, MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.bomb:
                        // Both branches clear around the world position; only the Plane branch
                        // plays an effect.
                        MonoSingleton<CNBBrickLauncher>.Instance.ClearSceneDistance(transform.position);
                        MonoSingleton<CNBEffectLauncher>.Instance.LaunchBombToolEffect(transform.localPosition);
                        break;
                }

                // The endless spin from Launch is killed here in Plane mode; in other modes it is
                // left running and the next Launch kills it before restarting.
                outside.transform.DOKill();
            }
            else
            {
                switch (itemType)
                {
                    case CNBData.CNBSpinDataManager.SpinContentType.double_fire_speed: MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed, 0.09f, MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.double_coins: MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins, 0.18f, MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.magnet_force: MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce, 0.18f, MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.sheild: MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Shield, 0.09f, MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming); break;
                    case CNBData.CNBSpinDataManager.SpinContentType.bomb:
                        MonoSingleton<CNBBrickLauncher>.Instance.ClearSceneDistance(transform.position);
                        break;
                }
            }

            // Every catch ends with a despawn, in either mode and whatever the item type.
            TrashMan.despawn(gameObject);
        }
    }
}
