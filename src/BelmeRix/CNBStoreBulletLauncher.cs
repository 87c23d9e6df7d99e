/*
 * Fires bullets from a gun carriage during play and shows a decorative volley on the store screen,
 * keeping the two paths apart by checking the controller's game status. ChangeAdditionFunction
 * turns the current fire speed into a number of parallel bullet lines plus a remainder.
 * FixedUpdate counts physics steps against those values and calls LaunchBullet or
 * LaunchBulletInStore. Those spread the lines sideways and spawn pooled CNBBullet objects under
 * this transform. Both firing paths share the same frame counters. Each start call resets the
 * counters and sets its flag, and each stop call clears its flag.
 */
using CNBData;
using BelmeRix;
using CNBUtil;
using UnityEngine.UI;
using UnityEngine;

namespace BelmeRix
{
    /// <summary>
    /// 商城界面的射击效果管理
    /// </summary>
    public class CNBStoreBulletLauncher : MonoBehaviour
    {
        /// <summary>
        /// Horizontal gap between neighbouring bullet lines, used to space the sideways offsets in
        /// both launch methods.
        /// </summary>
        public const float BulletWidth = 24;

        /// <summary>
        /// Fixed steps between regular volleys, for example a volley on every 5th FixedUpdate. The
        /// extra-line interval is also rounded to a multiple of this.
        /// </summary>
        private int _skipFrameBase = 5;

        /// <summary>
        /// Stays 0 until ChangeAdditionFunction or SetLockPlaneShowValue has run. FixedUpdate
        /// checks it to block in-game firing until then.
        /// </summary>
        private float _fireDeltaTime = 0;
        private bool _inFire = false;

        private long _baseLastFireTime;

        private int _baseBullets;

        private Sprite _bulletSkin;

        /// <summary>
        /// _frame counts steps toward the next regular volley. _frameExtra counts steps toward the
        /// next volley with one extra line. An interval of 0 in _skipFrameExtra turns the extra
        /// volley off.
        /// </summary>
        private float _curFireSpeed;
        private int _frame;
        private int _frameExtra;
        private int _skipFrameExtra;

        /// <summary>
        /// Set by StartFireInStore and StopFireInStore. While true, FixedUpdate also runs the store
        /// volley path.
        /// </summary>
        [HideInInspector]
        public bool ShowFireInStore;
        
        private void Awake()
        {
            // Both detectors are pointed at this same GameObject, so their messages arrive here.
            gameObject.AddComponent<FingerUpDetector>().MessageTarget = gameObject;
            gameObject.AddComponent<FingerDownDetector>().MessageTarget = gameObject;
            Init();
        }

        public void Init()
        {
            // Runs from Awake, before Start subscribes to the events. That way the fire-speed
            // values and the skin are ready even if no event ever fires.
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
            OnBulletIdChange();
        }

        /// <summary>
        /// 改变子弹的皮肤
        /// </summary>
        private void OnBulletIdChange()
        {
            // The sprite name is a fixed prefix followed by the current skin ID from the data
            // manager. Each spawned bullet is given this sprite.
            _bulletSkin = CNBSpriteLoadHelper.LoadSprite("Bullet",
                "cnb_bullet_white" + Singleton<CNBDataMananger>.Instance.CurrentBulletSkinID);
        }

        void Start()
        {
            // 增益功能的开始和结束回调注册
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            Singleton<CNBDataMananger>.Instance.OnBulletIdChange += OnBulletIdChange;
        }

        void OnDestroy()
        {
            // Removes exactly the three handlers that Start added, so the singletons keep no
            // reference to a destroyed launcher.
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            Singleton<CNBDataMananger>.Instance.OnBulletIdChange -= OnBulletIdChange;
        }

        /// <summary>
        /// Start and finish are handled the same way. Each one re-reads the current fire speed, so
        /// the values match whatever the data reports after the change.
        /// </summary>
        void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }

        void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }

        /// <summary>
        /// 改变射速，子弹皮肤
        /// </summary>
        /// <param name="type"></param>
        public void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            // Other addition types are ignored here.
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed)
            {
                _curFireSpeed = MonoSingleton<BelmeRixData>.Instance.GetGamingCurFireSpeed();
                // With an assumed split value of 50 and a speed of 140, the whole part gives 2
                // base lines and the remainder is 40. The remainder then sets how often a third
                // line is added.
                _baseBullets = (int) (_curFireSpeed/BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed);
                var surplusUnit = _curFireSpeed%BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed;
                // A fire speed that is an exact multiple of the split value leaves a zero
                // remainder, so this becomes infinity and no extra line is fired.
                _fireDeltaTime = 1/surplusUnit;
                // The extra interval is the remainder's period divided by the fixed frame time. It
                // is then rounded in units of _skipFrameBase, for example 3.4 units becomes 3.
                _skipFrameExtra = surplusUnit == 0 ? 0 :
                    Mathf.RoundToInt(_fireDeltaTime/BelmeRixDataSetting.BulletLaunchFixedFrameBaseTime/_skipFrameBase);
                // Scaling by _skipFrameBase makes the extra interval a multiple of the regular
                // one. The extra volley therefore falls on a step where a regular volley would
                // fire, and replaces it.
                _skipFrameExtra = _skipFrameExtra*_skipFrameBase;
            }
        }

        /// <summary>
        /// Handles the Fixed Update Time
        /// </summary>
        void FixedUpdate()
        {
            // An infinite _fireDeltaTime (zero remainder) still passes this test, so regular
            // volleys continue without extra ones.
            if (_inFire && _fireDeltaTime != 0)
            {
                _frame++;
                if (_skipFrameExtra > 0)
                {
                    _frameExtra++;
                }
                // The extra branch is tested first. On a shared step, such as step 15 with
                // intervals 5 and 15, it fires base+1 lines, resets both counters and skips the
                // regular volley.
                if (_skipFrameExtra > 0 && _frameExtra%_skipFrameExtra == 0)
                {
                    _frameExtra = 0;
                    _frame = 0;
                    LaunchBullet(_baseBullets + 1);
                }
                else if (_frame%_skipFrameBase == 0)
                {
                    _frame = 0;
                    LaunchBullet(_baseBullets);
                }
            }

            // Uses the same counters and intervals as the in-game block. StartFireInStore resets
            // them, so the store display keeps the in-game rhythm.
            if (ShowFireInStore)
            {
                _frame++;
                if (_skipFrameExtra > 0)
                {
                    _frameExtra++;
                }
                if (_skipFrameExtra > 0 && _frameExtra % _skipFrameExtra == 0)
                {
                    _frameExtra = 0;
                    _frame = 0;
                    LaunchBulletInStore(_baseBullets + 1);
                }
                else if (_frame % _skipFrameBase == 0)
                {
                    _frame = 0;
                    LaunchBulletInStore(_baseBullets);
                }
            }
        }

        /// <summary>
        /// 发射子弹
        /// </summary>
        /// <param name="count"></param>
        void LaunchBullet(int count)
        {
            // In-game volleys spawn only while the controller reports Gaming. The store path uses
            // the opposite check.
            if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming)
            {
                if (count == 0)
                {
                    return;
                }

                int i = 0;
                // Odd counts use whole offsets: count 3 gives j = -1, 0, 1 and offsets -24, 0, 24.
                // Even counts skip j = 0 and shift by half a width: count 4 gives -36, -12, 12,
                // 36. Indices run 0..count-1.
                for (int j = -count/2; j <= count/2; j++)
                {
                    if (count%2 == 0 && j != 0)
                    {
                        GetBullet((Mathf.Abs(j) - 0.5f)*(j < 0 ? -1 : 1)*BulletWidth, i, count);
                        i++;
                    }
                    else if (count%2 != 0)
                    {
                        GetBullet(j*BulletWidth, i, count);
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// 获取子弹
        /// </summary>
        /// <param name="deltaDistance"></param>
        /// <param name="curBulletIndex"></param>
        /// <param name="count"></param>
        void GetBullet(float deltaDistance, int curBulletIndex, int count)
        {
            // The spawn point takes the gun carriage's local x and its anchored y lowered by 130.
            GameObject bullet = TrashMan.spawn(BelmeRixViewConst.Bullet,
                new Vector2(
                    MonoSingleton<CNBGunCarriage>.Instance.gameObject.transform.localPosition.x,
                    MonoSingleton<CNBGunCarriage>.Instance.gameObject.GetComponent<RectTransform>().anchoredPosition.y - 130),
                default(Quaternion));
            // Passing false keeps the spawn values as local coordinates under this transform.
            bullet.transform.SetParent(this.transform, false);
            bullet.GetComponent<CNBBullet>().ChangeSkin(_bulletSkin);
            bullet.GetComponent<CNBBullet>().Launch(deltaDistance, curBulletIndex, count, false);
        }

        /// <summary>
        /// 停止射击
        /// </summary>
        public void StopFire()
        {
            _inFire = false;
            MonoSingleton<CNBGunCarriage>.Instance.StopFire();
        }

        /// <summary>
        /// 开始射击
        /// </summary>
        public void StartFire()
        {
            _inFire = true;
            MonoSingleton<CNBGunCarriage>.Instance.StartFire(true);
            _frame = 0;
            _frameExtra = 0;
        }

        /// <summary>
        /// 媚鲨变体出现后暂时设置这个值
        /// </summary>
        public void SetLockPlaneShowValue()
        {
            // Repeats the fire-speed arithmetic of ChangeAdditionFunction with a fixed speed of
            // 140. The next FireSpeed start or finish event overwrites these values.
            _curFireSpeed = 140;
            _baseBullets = (int)(_curFireSpeed / BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed);
            var surplusUnit = _curFireSpeed % BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed;
            _fireDeltaTime = 1 / surplusUnit;
            _skipFrameExtra = surplusUnit == 0 ? 0 :
                Mathf.RoundToInt(_fireDeltaTime / BelmeRixDataSetting.BulletLaunchFixedFrameBaseTime / _skipFrameBase);
            _skipFrameExtra = _skipFrameExtra * _skipFrameBase;

        }

        #region 射击效果

        void LaunchBulletInStore(int count)
        {
            // Store volleys spawn only outside Gaming. The offset layout is the same as in
            // LaunchBullet.
            if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus != BelmeRixStatus.Gaming)
            {
                if (count == 0)
                {
                    return;
                }

                int curBulletIndex = 0;
                for (int i = -count / 2; i <= count / 2; i++)
                {
                    if (count % 2 == 0 && i != 0)
                    {
                        GetBulletInStore((Mathf.Abs(i) - 0.5f) * (i < 0 ? -1 : 1) * BulletWidth, curBulletIndex, count);
                        curBulletIndex++;
                    }
                    else if (count % 2 != 0)
                    {
                        GetBulletInStore(i * BulletWidth, curBulletIndex, count);
                        curBulletIndex++;
                    }
                }
            }
        }

        private void GetBulletInStore(float deltaDistance, int curBulletIndex, int count)
        {
            // Store bullets start at a fixed local point rather than at the gun carriage. They are
            // launched with true as the last flag, while in-game bullets pass false.
            GameObject bullet = TrashMan.spawn(BelmeRixViewConst.Bullet, new Vector3(0, 370, 0), default(Quaternion));
            bullet.transform.SetParent(this.transform, false);
            bullet.GetComponent<CNBBullet>().ChangeSkin(_bulletSkin);
            bullet.GetComponent<CNBBullet>().Launch(deltaDistance, curBulletIndex, count, true);
        }

        public void StartFireInStore()
        {
            // Resetting both counters makes the first store volley come after a full
            // _skipFrameBase steps.
            ShowFireInStore = true;
            _frame = 0;
            _frameExtra = 0;
        }

        public void StopFireInStore()
        {
            ShowFireInStore = false;
            // Stopping also despawns every child bullet at once, so none stay on screen.
            ClearScene();
        }

        public void ClearScene()
        {
            var bullets = transform.childCount;
            // The count is read once and child 0 is taken on every pass. The loop therefore
            // empties the children only if each despawn moves its object out from under this
            // transform.
            for (int i = 0; i < bullets; i++)
            {
                TrashMan.despawn(transform.GetChild(0).gameObject);
            }
        }

        #endregion
    }
}
