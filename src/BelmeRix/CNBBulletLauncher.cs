/*
 * Fires bullet volleys on a count of FixedUpdate ticks: from the gun carriage during play, and
 * from a fixed point in the store preview. The current fire speed is split into whole lines, fired
 * every fifth tick, plus a remainder that periodically adds one extra line to a volley. Fire speed
 * is recomputed when the FireSpeed timed boost starts or ends, and the bullet sprite reloads when
 * the bullet skin changes. Each volley's lines are spread symmetrically around the centre and
 * handed to CNBBullet, which shapes them by cannon skin.
 */
using CNBData;
using CNBUtil;
using UnityEngine;

namespace BelmeRix
{
    public class CNBBulletLauncher : MonoSingleton<CNBBulletLauncher>
    {
        /// <summary>
        /// Spacing between adjacent lines, in the bullets' local units.
        /// </summary>
        public const float BulletWidth = 24f;
        private float _fireDeltaTime;
        private bool _inFire;

        private long _baseLastFireTime;
        private int _baseBullets;

        private Sprite _bulletSkin;

        private float _curFireSpeed;
        /// <summary>
        /// Ticks between ordinary volleys; all firing is timed in FixedUpdate steps.
        /// </summary>
        private int _skipFrameBase = 5;
        private int _frame = 0;
        private int _frameExtra = 0;
        /// <summary>
        /// Ticks between volleys that carry an extra line: either a multiple of _skipFrameBase, or
        /// 0 for none.
        /// </summary>
        private int _skipFrameExtra = 0;
        [HideInInspector]
        public bool ShowFireInStore = false;
        void Awake()
        {
            // Registers this component as the singleton instance before Init runs.
            instance = this;
            FingerUpDetector fingerUp = this.gameObject.AddComponent<FingerUpDetector>();
            fingerUp.MessageTarget = this.gameObject;
            FingerDownDetector fingerDown = this.gameObject.AddComponent<FingerDownDetector>();
            fingerDown.MessageTarget = this.gameObject;
            Init();
        }

        public void Init()
        {
            // Reuses the finish handler to compute the starting fire rates from the current fire
            // speed.
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
            OnBulletIdChange();
        }

        private void OnBulletIdChange()
        {
            _bulletSkin = CNBSpriteLoadHelper.LoadSprite("Bullet", "cnb_bullet_white" + CNBDataMananger.Instance.CurrentBulletSkinID);
        }

        void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so rates and skin follow boosts and
            // skin changes while this object lives.
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            CNBDataMananger.Instance.OnBulletIdChange += OnBulletIdChange;
        }

        void OnDestroy()
        {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            CNBDataMananger.Instance.OnBulletIdChange -= OnBulletIdChange;
        }

        void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }

        void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }

        public void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed)
            {
                _curFireSpeed = MonoSingleton<BelmeRixData>.Instance.GetGamingCurFireSpeed();
                // Whole multiples of the split speed give the number of lines in every volley; for
                // example, with a split of 10, a speed of 25 gives 2 lines and a remainder of 5.
                _baseBullets = (int)(_curFireSpeed / BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed);
                float percent = _curFireSpeed % BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed;
                // An exact multiple leaves a remainder of 0, which makes this infinity, and then
                // no extra line is fired.
                _fireDeltaTime = 1f / percent;
                // The extra-line interval is the remainder's period measured in fixed steps and
                // rounded to whole volleys. A remainder of 5 gives 0.2 s, which is divided by the
                // step time and by 5, rounded, then multiplied back into ticks. If rounding yields
                // 0, no extra line is fired.
                _skipFrameExtra = percent == 0 ? 0 : Mathf.RoundToInt(_fireDeltaTime / BelmeRixDataSetting.BulletLaunchFixedFrameBaseTime / _skipFrameBase);
                _skipFrameExtra *= _skipFrameBase;
            }
        }

        void FixedUpdate()
        {
            // Fires only after StartFire, and only once a nonzero delta time has been computed.
            if (_inFire && _fireDeltaTime != 0f)
            {
                _frame++;
                if (_skipFrameExtra > 0)
                {
                    _frameExtra++;
                }
                // Both counters reset when the extra volley fires, and its interval is a multiple
                // of 5, so the extra volley replaces an ordinary one rather than landing between
                // them. With an interval of 15, every third volley has base+1 lines.
                if (_skipFrameExtra > 0 && _frameExtra % _skipFrameExtra == 0)
                {
                    _frameExtra = 0;
                    _frame = 0;
                    LaunchBullet(_baseBullets + 1);
                }
                else if (_frame % _skipFrameBase == 0)
                {
                    _frame = 0;
                    LaunchBullet(_baseBullets);
                }
            }

            // The store preview runs on the same counters but does not depend on _inFire.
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

        private void LaunchBullet(int count)
        {
            // Volleys fire only in the Gaming status; the store version below fires only outside
            // it.
            if (MonoSingleton<BelmeRixController>.Instance.CurGameStatus == BelmeRixStatus.Gaming)
            {
                if (count == 0)
                {
                    return;
                }
                int curBulletIndex = 0;
                // Offsets are centred: count 3 gives -24, 0, 24, while count 4 skips i = 0 and
                // shifts by half a width to give -36, -12, 12, 36. curBulletIndex numbers the
                // lines from 0, left to right.
                for (int i = -count / 2; i <= count / 2; i++)
                {
                    if (count % 2 == 0 && i != 0)
                    {
                        GetBullet((Mathf.Abs(i) - 0.5f) * (i < 0 ? -1 : 1) * BulletWidth, curBulletIndex, count);
                        curBulletIndex++;
                    }
                    else if (count % 2 != 0)
                    {
                        GetBullet(i * BulletWidth, curBulletIndex, count);
                        curBulletIndex++;
                    }
                }
            }
        }

        private void GetBullet(float deltaDistance, int curBulletIndex, int count)
        {
            // Spawns at the gun carriage's x and 130 units below its anchored y. SetParent with
            // false keeps the transform's values as local ones, so this point is read relative to
            // the launcher.
            GameObject bullet = TrashMan.spawn(BelmeRixViewConst.Bullet, new Vector2(MonoSingleton<CNBGunCarriage>.Instance.gameObject.transform.localPosition.x, MonoSingleton<CNBGunCarriage>.Instance.gameObject.transform.GetComponent<RectTransform>().anchoredPosition.y - 130));
            bullet.transform.SetParent(this.transform, false);
            // Reapplied on each spawn so that a reused bullet shows the current skin.
            bullet.GetComponent<CNBBullet>().ChangeSkin(_bulletSkin);
            bullet.GetComponent<CNBBullet>().Launch(deltaDistance, curBulletIndex, count);
        }

        public void StopFire()
        {
            _inFire = false;
            MonoSingleton<CNBGunCarriage>.Instance.StopFire();
        }

        public void StartFire()
        {
            // Counters restart, so the first volley comes five ticks after firing starts.
            _inFire = true;
            MonoSingleton<CNBGunCarriage>.Instance.StartFire(true);
            _frame = 0;
            _frameExtra = 0;
        }
#region MainView Behavior

        public void SetLockPlaneShowValue()
        {
            // Fixed fire speed for the main-view display, from which the rates are derived the
            // same way as in ChangeAdditionFunction.
            _curFireSpeed = 140;
            _baseBullets = (int) (_curFireSpeed / BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed);
            float percent = _curFireSpeed % BelmeRixDataSetting.BulletLaunchSplitLinesFireSpeed;
            _fireDeltaTime = 1f / percent;
            _skipFrameExtra = percent == 0 ? 0 : Mathf.RoundToInt(_fireDeltaTime / BelmeRixDataSetting.BulletLaunchFixedFrameBaseTime / _skipFrameBase);
            _skipFrameExtra *= _skipFrameBase;
        }

#endregion


#region 商店里面的发射子弹逻辑

        private void LaunchBulletInStore(int count)
        {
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
                        GetBulletInStore((Mathf.Abs(i) - 0.5f)*(i < 0 ? -1 : 1)*BulletWidth, curBulletIndex, count);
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
            // Store bullets start at the fixed local point (0, 370) and launch with the slowed
            // store velocities.
            GameObject bullet = TrashMan.spawn(BelmeRixViewConst.Bullet, new Vector2(0, 370));
            bullet.transform.SetParent(this.transform, false);
            bullet.GetComponent<CNBBullet>().ChangeSkin(_bulletSkin);
            bullet.GetComponent<CNBBullet>().Launch(deltaDistance, curBulletIndex, count, true);
        }

        public void StartFireInStore()
        {
            // Counters restart, so the preview's first volley comes five ticks later.
            ShowFireInStore = true;
            _frame = 0;
            _frameExtra = 0;
        }

        public void StopFireInStore()
        {
            ShowFireInStore = false;
        }

        public void ClearScene()
        {
            // The count is read once, and each pass takes child 0, relying on despawn to move that
            // child out from under this transform.
            int count = this.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                TrashMan.despawn(this.transform.GetChild(0).gameObject);
            }
        }
#endregion

    }
}
