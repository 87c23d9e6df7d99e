/*
 * Drives a boss enemy that slides into view, takes bullet damage and explodes when its health runs
 * out. Launch reads the level and screen size, sets health in _curNumber and runs doShow, which
 * moves the boss in and, after a pause, sets canAttack and calls doStartAttack. Bullet collisions
 * are ignored until canAttack is true; each hit lowers health, posts the health ratio and calls
 * CheckSplit. Below 1 health, CheckSplit stops tweens and coroutines, levels up the gun carriage
 * and plays BombAnim, which despawns the boss. Update keeps the eyes pointed at the gun carriage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TapticPlugin;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBPlaneBoss : CNBRoot.CNBBrickBase
    {
        protected delegate void DoShow();
        protected DoShow doShow;
        protected delegate void DoStartAttack();
        protected DoStartAttack doStartAttack;

        /// <summary>
        /// Delay for attack logic; Launch recomputes it from the level.
        /// </summary>
        protected float attackWaitSeconds = 2;
        /// <summary>
        /// Awake recomputes this from the level.
        /// </summary>
        protected int baseBulletSpeed = 40;

        /// <summary>
        /// Child objects looked up by name; Awake reads BaseImage, LeftEye, RightEye and EyesCenter
        /// from it.
        /// </summary>
        public Dictionary<string, GameObject> _allObjects;

        [SerializeField]
        private CNBRoot.CNBBrickBase.CNBPlaneBrickType planeBrickType = CNBPlaneBrickType.Boss;

        public string CurBossIndex;
        protected Rigidbody2D _rb;
        protected CircleCollider2D _collider;
        protected Image _baseImg;
        protected GameObject SubBrick;

        protected delegate void DoAfterCollisionEnter();
        protected DoAfterCollisionEnter doAfterCollisionEnter;
        protected delegate void DoAfterSplit();
        protected DoAfterSplit doAfterSplit;

        /// <summary>
        /// Gates collision handling. It is false from Launch until the entrance sequence ends, and
        /// false again once the boss is destroyed.
        /// </summary>
        protected bool canAttack = false;
        protected Vector2 screenSize;
        protected System.Random rand;
        private Coroutine baseMove;
        protected Coroutine attackCoroutine;
        protected Coroutine currentAttack;
        private RectTransform rectTransform;

        RectTransform leftEyeTra, rightEyeTra, eyesCenterTra;
        /// <summary>
        /// Horizontal bounds in local space for MoveToRandomPoint, set in Launch.
        /// </summary>
        protected float minX, maxX;
        protected void Awake()
        {
            rand = new System.Random();
            this.GameObjectType = BelmeRixObjectType.Brick;
            this.gameObject.layer = BelmeRixController.CNBBrickLayer;
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            _baseImg = _allObjects["BaseImage"].GetComponent<Image>();
            this._rb = this.GetComponent<Rigidbody2D>();
            this._collider = this.GetComponent<CircleCollider2D>();
            this.destroyType = CNBRoot.CNBBrickBase.CNBBrickDestroyType.Bullet;
            rectTransform = this.GetComponent<RectTransform>();

            leftEyeTra = _allObjects["LeftEye"].GetComponent<RectTransform>();
            rightEyeTra = _allObjects["RightEye"].GetComponent<RectTransform>();
            eyesCenterTra = _allObjects["EyesCenter"].GetComponent<RectTransform>();
            doShow = () =>
            {
                // The boss rises to one sixth of the screen height over 1 second and waits 0.8
                // seconds. Only then does it restore the brick layer that Launch replaced and let
                // the launcher fire again. Attacks start last, so nothing fires during the
                // entrance.
                DOTween.Sequence().Append(this.transform.DOLocalMoveY(screenSize.y / 6, 1)).AppendInterval(0.8f).AppendCallback(() =>
                {
                    MonoSingleton<CNBBrickLauncher>.Instance.BrickLaunchOutsideTrigger = true;
                    this.gameObject.layer = BelmeRixController.CNBBrickLayer;
                    canAttack = true;
                    doStartAttack();
                });
            };
            doAfterCollisionEnter = () => { };
            doAfterSplit = () => { };

            // Bullet speed rises by 5 every 31 levels and is capped at 40. For example, level 62
            // gives floor(2)*5+10 = 20, and level 186 or higher gives 40.
            baseBulletSpeed = Mathf.Min(Mathf.FloorToInt(MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel / 31f) * 5 + 10, 40);
        }

        /// <summary>
        /// Every second the boss bobs vertically by -20 to 19 units and comes back.
        /// </summary>
        IEnumerator BaseMove()
        {
            while (gameObject.activeSelf)
            {
                yield return new WaitForSeconds(1);
                // The return tween's target is the position read when the sequence is built, so
                // the boss comes back to where the bob started.
                DOTween.Sequence().Append(this.transform.DOLocalMove(new Vector2(this.transform.localPosition.x, this.transform.localPosition.y + rand.Next(-20, 20)), 0.5f))
                .Append(this.transform.DOLocalMove(this.transform.localPosition, 0.5f));
            }
        }
        protected void MoveToRandomPoint()
        {
            // x falls between minX+1 and maxX after truncation to int, and y between a tenth and a
            // quarter of the screen height. With a screen 1080 wide and a boss 300 wide, minX is
            // -390 and maxX is 390, so x is in -389..389.
            Vector2 randomPoint = new Vector2(rand.Next((int)minX + 1, (int)maxX), rand.Next((int)(screenSize.y / 10), (int)(screenSize.y / 4)));
            this.transform.DOLocalMove(randomPoint, 1);
        }

        /// <summary>
        /// Returns true once health drops below 1. Tweens are killed first so no move keeps running
        /// during the explosion. canAttack is cleared so later collisions are ignored.
        /// </summary>
        protected override bool CheckSplit()
        {
            if (_curNumber < 1)
            {
                DG.Tweening.DOTween.Kill(SubBrick);
                DG.Tweening.DOTween.Kill(this.gameObject);

                doAfterSplit();

                canAttack = false;

                if (baseMove != null)
                {
                    StopCoroutine(baseMove);
                    baseMove = null;
                }
                if (attackCoroutine != null)
                {
                    StopCoroutine(attackCoroutine);
                    attackCoroutine = null;
                }
                if (currentAttack != null)
                {
                    StopCoroutine(currentAttack);
                    currentAttack = null;
                }

                MonoSingleton<CNBBulletLauncher>.Instance.StopFire();

                MonoSingleton<CNBGunCarriage>.Instance.LevelUp();
                StartCoroutine(BombAnim());
                // Zero velocity keeps the boss in place while BombAnim plays.
                _rb.velocity = new Vector2(0, 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Five bursts at random points inside the boss rect fire 0.5 seconds apart, then a final
        /// burst at the center. The boss despawns after about 2.5 seconds.
        /// </summary>
        private IEnumerator BombAnim()
        {
            var times = 5;
            while (times > 0)
            {
                var localPosition = new Vector2(UnityEngine.Random.Range(transform.localPosition.x - rectTransform.sizeDelta.x / 2, transform.localPosition.x + rectTransform.sizeDelta.x / 2), UnityEngine.Random.Range(transform.localPosition.y - rectTransform.sizeDelta.y / 2, transform.localPosition.y + rectTransform.sizeDelta.y / 2));
                // The random point is in the parent's local space, so it is converted to world
                // space for the effect.
                MonoSingleton<CNBEffectLauncher>.Instance.LaunchPlaneBoomEffect(transform.parent.TransformPoint(localPosition));
                if (Singleton<CNBData.CNBDataMananger>.Instance.VibrateStatu)
                {
                    TapticManager.Impact(ImpactFeedback.Light);
                }
                times--;
                yield return new WaitForSeconds(0.5f);
            }
            MonoSingleton<CNBEffectLauncher>.Instance.LaunchPlaneBoomEffect(transform.position);
            if (Singleton<CNBData.CNBDataMananger>.Instance.VibrateStatu)
            {
                TapticManager.Impact(ImpactFeedback.Light);
            }
            TrashMan.despawn(gameObject);
        }

        public override void Launch(CNBRoot.CNBBrickBase.CNBBrickBaseInfo info, Vector2 initialSpeed, bool outLaunch = false, RigidbodyType2D rbType = RigidbodyType2D.Dynamic)
        {
            attackWaitSeconds = Mathf.Max((2 - Mathf.FloorToInt(MonoSingleton<BelmeRixController>.Instance.CurrentGameLevel / 30f) * 0.3f), 1);
            screenSize = BelmeRixDataSetting.ScreenBorderSize;
            // These bounds keep half the boss width inside a screen centered on x = 0.
            minX = -(screenSize.x / 2) + ((RectTransform)transform).sizeDelta.x / 2;
            maxX = screenSize.x / 2 - ((RectTransform)transform).sizeDelta.x / 2;

            canAttack = false;
            _curNumber = info.InitialNumber;
            _oldNumber = info.InitialNumber;
            this._rb.bodyType = rbType;
            CurBrickInfo = info;
            // The brick size enum is taken directly from the split count.
            CurBrickInfo.BrickSize = (CNBRoot.CNBBrickBase.CNBBrickSize)info.SplitCount;
            this.gameObject.layer = BelmeRixController.CNBBrickLayer;

            // The launcher stays off until doShow's callback turns it back on.
            MonoSingleton<CNBBrickLauncher>.Instance.BrickLaunchOutsideTrigger = false;
            // This replaces the brick layer set three lines above. The layer stays like this until
            // the entrance sequence restores it.
            this.gameObject.layer = BelmeRixController.CNBBrickInitialLayer;
            NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnBossRealShow);

            doShow();
        }

        private void ChangeNumber()
        {
            float tempDamage = MonoSingleton<CNBData.BelmeRixData>.Instance.GetGamingCurFirePower();
            _curNumber -= tempDamage;
            Hashtable hash = new Hashtable();
            // Health as a fraction of the starting value. Starting at 1000 and taking three hits
            // of 50 gives 850/1000 = 0.85. The value can go below zero when a hit exceeds the
            // remaining health.
            hash.Add("ShowHP", _curNumber / _oldNumber);
            NotificationCenter.DefaultCenter.PostNotification(this, "OnBossHPChange", hash);
        }

        protected void HitBrickAni(BelmeRixBaseObject belmeRixBaseObject)
        {
            MonoSingleton<CNBBulletHitBrickEffectLauncher>.Instance.LaunchBulletHitBrickEffect(((RectTransform)belmeRixBaseObject.transform).anchoredPosition, ((RectTransform)transform).anchoredPosition, CNBRoot.CNBBrickBase.CNBBrickSize.XL, Color.white);
        }

        void OnCollisionEnter2D(Collision2D other)
        {
            // Contacts are ignored during the entrance, after destruction, or whenever the game is
            // not in the Gaming status.
            if (!canAttack || MonoSingleton<BelmeRixController>.Instance.CurGameStatus != BelmeRixStatus.Gaming)
            {
                return;
            }
            lock (new UnityEngine.Object())
            {

                var belmeRixBaseObject = other.gameObject.GetComponent<BelmeRixBaseObject>();
                if (belmeRixBaseObject != null && belmeRixBaseObject.GameObjectType == BelmeRixObjectType.Bullet)
                {
                    HitBrickAni(belmeRixBaseObject);
                    ChangeNumber();

                    doAfterCollisionEnter();

                    CheckSplit();
                }
                else if (belmeRixBaseObject != null && belmeRixBaseObject.GameObjectType == BelmeRixObjectType.GunCarriage)
                {
                    // When the gun carriage touches the boss, it is moved to the invincible layer
                    // and Show(false) is called on it.
                    MonoSingleton<CNBGunCarriage>.Instance.ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
                    MonoSingleton<CNBGunCarriage>.Instance.Show(false);
                }
            }
        }

        /// <summary>
        /// Spawns a pooled plane brick with a 50/50 choice between the two normal plane types. The
        /// brick is launched with NoLoop set.
        /// </summary>
        protected void LaunchNormalBrick(Vector2 position, float initialNumber, int splitCount, int brickSize, Vector2 initialSpeed, RigidbodyType2D rbType = RigidbodyType2D.Dynamic)
        {
            GameObject brick = TrashMan.spawn(BelmeRixViewConst.PlaneBrick, position);
            // Passing false keeps the brick's local values, so the spawn position is read relative
            // to the launcher.
            brick.transform.SetParent(MonoSingleton<CNBBrickLauncher>.Instance.transform, false);
            brick.GetComponent<CNBPlaneBrick>().Launch(
                new CNBRoot.CNBBrickBase.CNBBrickBaseInfo()
                {
                    BrickType = rand.Next(0, 2) == 0 ? CNBRoot.CNBBrickBase.CNBBrickType.PlaneNormal : CNBRoot.CNBBrickBase.CNBBrickType.PlaneNormalVertical,
                    InitialNumber = initialNumber,
                    SplitCount = splitCount,
                    BrickSizeNum = brickSize,
                    NoLoop = true,
                }, initialSpeed, rbType: rbType);
        }
        /// <summary>
        /// The boss shows no number color, so this override does nothing.
        /// </summary>
        public override void ChangeNumberColor(Color changeColor, bool needChangeImmediately = true)
        {
        }
        /// <summary>
        /// The boss never splits into smaller bricks; CheckSplit handles its destruction instead.
        /// </summary>
        public override void Split()
        {
        }
        /// <summary>
        /// Eye tracking stops once the boss is destroyed.
        /// </summary>
        private void Update()
        {
            if (_curNumber < 1)
            {
                return;
            }

            var target = MonoSingleton<CNBGunCarriage>.Instance.transform.position;
            var origin = eyesCenterTra.position;
            var xGap = target.x - origin.x;
            var yGap = target.y - origin.y;

            float xTarget;
            if (xGap > 0)
            {
                // The eye offset scales with the gap divided by 10, clamped to ±1, with a maximum
                // of 18 units sideways. For example, xGap = 5 gives 0.5 * 18 = 9.
                xTarget = Mathf.Min(xGap / 10, 1) * 18;
            }
            else
            {

                xTarget = Mathf.Max(xGap / 10, -1) * 18;
            }

            float yTarget;
            if (yGap > 0)
            {
                yTarget = Mathf.Min(yGap / 10, 1) * 13;
            }
            else
            {
                // Downward looks can reach 22 units, while upward looks stop at 13. For example,
                // yGap = -40 clamps to -1 and gives -22.
                yTarget = Mathf.Max(yGap / 10, -1) * 22;
            }
            leftEyeTra.localPosition = new Vector2(xTarget, yTarget);
            // The right eye's x is mirrored.
            rightEyeTra.localPosition = new Vector2(-xTarget, yTarget);
        }
    }

}
