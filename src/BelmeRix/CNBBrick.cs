/*
 * Runs one round, numbered ball in the falling-brick game and keeps its physics, look and hit
 * count in step. Launch reads the brick info, sizes the body and collider from LeftSplitCount, and
 * sets sprites, colours and text. When outLaunch is set, it also starts a timed window with no
 * gravity. Each frame, Update forces the spin and LateUpdate fades the shadow on the ground. On
 * collision, a bullet lowers the number, recolours the ball and may despawn it; the bottom border
 * bounces it back up.
 */
using System.Collections.Generic;
using CNBRoot;
using UnityEngine;
using UnityEngine.UI;
using CNBUtil;
using TapticPlugin;
using System.Collections;
using DG.Tweening;
using CNBData;
using Com.LuisPedroFonseca.ProCamera2D;

namespace BelmeRix
{
    public class CNBBrick : CNBBrickBase
    {
        public class CNBBrickInfo:CNBBrickBaseInfo
        {

        }

        Dictionary<string, GameObject> _allObjects;

        Rigidbody2D _rb;
        CircleCollider2D _collider;
        Image _baseImg;
        Image _shadowImg;

        // 正下方的阴影
        private Image bottomShadow;

        // 阴影高度
        private float shadowUpDis = 20f;

        private float shadowYSize = 18f;

        private float bottomCollisionY;

        /// <summary>
        /// Font sizes, indexed by LeftSplitCount (0 to 3). Row 0 is used while the number is below
        /// 100 and row 1 from 100 up, so a ball with LeftSplitCount 2 and number 150 gets 116.
        /// </summary>
        private int[][] _brickScoreSizeList = new int[][]
        { 
            new int[] { 72, 100, 146, 176 },
            new int[] { 54, 80, 116, 146 }
        };
        private Text _numberText;

        /// <summary>
        /// A cached copy of the bottom shadow's colour. Color is a struct, so LateUpdate changes
        /// its alpha and then assigns it back.
        /// </summary>
        private Color shadowColor;

        [HideInInspector]
        public bool HasCheckGuide;

        [HideInInspector]
        public bool IsFallingDown;
        void Awake()
        {
            // Caches child parts by name. BaseImage, ShadowImage, Number and bottomShadow must
            // exist, or the dictionary lookup throws.
            GameObjectType = BelmeRixObjectType.Brick;
            gameObject.layer = BelmeRixController.CNBBrickLayer;
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _baseImg = _allObjects["BaseImage"].GetComponent<Image>();
            _shadowImg = _allObjects["ShadowImage"].GetComponent<Image>();
            _numberText = _allObjects["Number"].GetComponent<Text>();
            bottomShadow = _allObjects["bottomShadow"].GetComponent<Image>();

            _rb = this.GetComponent<Rigidbody2D>();
            _collider = GetComponent<CircleCollider2D>();
            shadowColor = bottomShadow.color;
        }

        protected override bool CheckSplit()
        {
            // Any number below 1, including negatives after a strong hit, returns the ball to the
            // TrashMan pool and reports true, so the caller skips the hit animation.
            if(_curNumber<1)
            {
                TrashMan.despawn(gameObject);
                if(CNBDataMananger.Instance.VibrateStatu)
                    TapticManager.Impact(ImpactFeedback.Light);
                return true;
            }
            return false;
        }

        // 当前角速度
        float _curAngularVelocity;

        // 上一帧的y坐标
        float _lastPositionY;

        public override void Launch(CNBBrickBaseInfo info, Vector2 initialSpeed, bool outLaunch = false, RigidbodyType2D rbType = RigidbodyType2D.Dynamic)
        {
            // Picks a random spin direction of fixed size; Update then applies it every frame.
            _curAngularVelocity = UnityEngine.Random.Range(0, 2) == 0 ? BelmeRixDataSetting.BrickAllLifeAngleVelocity : -BelmeRixDataSetting.BrickAllLifeAngleVelocity;

            _curNumber = info.InitialNumber;
            LeftSplitCount = info.SplitCount;

            // The cast throws unless info really is a CNBBrickInfo. BrickSize is the enum value
            // whose number equals SplitCount.
            this.CurBrickInfo = (CNBBrickInfo)info;
            this.CurBrickInfo.BrickSize = (CNBBrickSize)info.SplitCount;

            this.HasCheckGuide = false;
            RefreshBrickPhysicsInfo();
            RefreshBrickUI();
            // StartCoroutine runs up to its first yield right away, so the gravity set just above
            // is zeroed before this method returns.
            if(outLaunch)
                StartCoroutine(OverLookGravityInTime(BelmeRixDataSetting.BrickInitialTranslationTime[LeftSplitCount]));
            _rb.velocity = initialSpeed;
            // The floor height is looked up again on every launch. LateUpdate measures the shadow
            // height from it.
            bottomCollisionY = GameObject.Find("Bottom").transform.position.y;
            bottomShadow.GetComponent<RectTransform>().sizeDelta = Vector2.right * BelmeRixDataSetting.BrickSizeList[LeftSplitCount] + Vector2.up * shadowYSize;
            _shadowImg.transform.localRotation = Quaternion.identity;
        }

        void LateUpdate()
        {
            // 阴影
            if (CurBrickInfo!=null&&CurBrickInfo.BrickType==CNBBrickType.Ball)
            {
                _shadowImg.transform.rotation = Quaternion.identity;
            }
            // The shadow shows only within 20 units above the floor. Its alpha is (1 - h/20) *
            // 0.15, so a ball 5 units up gives 0.75 * 0.15 = 0.1125. Below the floor, h is
            // negative and the alpha goes past 0.15.
            if (transform.position.y - bottomCollisionY < shadowUpDis)
            {
                shadowColor.a = (1f - (transform.position.y - bottomCollisionY) / shadowUpDis) * 0.15f;
                bottomShadow.color = shadowColor;

                // Keeps the shadow under the ball's x and z but pins its y to the floor, and
                // undoes the parent's spin.
                bottomShadow.transform.position = Vector3.right * transform.position.x + Vector3.up * bottomCollisionY + Vector3.forward * transform.position.z;
                bottomShadow.transform.rotation = Quaternion.identity;
            }
            else
            {
                shadowColor.a = 0;
                bottomShadow.color = shadowColor;
            }
        }

        void RefreshBrickPhysicsInfo()
        {
            // Width, collider radius and gravity all come from tables indexed by LeftSplitCount.
            // This also resets the layer that OverLookGravityInTime may have changed.
            GetComponent<RectTransform>().sizeDelta = Vector2.one * BelmeRixDataSetting.BrickSizeList[LeftSplitCount];
            _collider.radius = BelmeRixDataSetting.BrickSizeList[LeftSplitCount] / 2;
            _rb.gravityScale = BelmeRixDataSetting.BrickFallDownGravityScale[LeftSplitCount];

            gameObject.layer = BelmeRixController.CNBBrickLayer;
        }

        public override void Split()
        { }

        public override void ChangeNumberColor(Color changeColor, bool needChangeImmediately = true)
        {
            // An instant change first kills any running tween, so a twinkle or fade cannot
            // overwrite the new colour later.
            if (needChangeImmediately)
            {
                _numberText.DOKill(false);
                _numberText.color = changeColor;
            }
            else
            {
                // Coroutines cannot start on an inactive object, so the twinkle is skipped for a
                // pooled or hidden ball.
                if(gameObject.activeSelf)
                    StartCoroutine(BelmeRixController.Instance.TargetColorTwinkle(_numberText, changeColor, 0.18f, 5));
            }
        }

        /// <summary>
        /// For the given real time, which ignores timeScale, the ball drifts with no gravity and no
        /// spin on the initial layer. The launcher's shared BrickLaunchOutsideTrigger flag is false
        /// during this time. All of it is restored afterwards, with a new random spin sign.
        /// </summary>
        IEnumerator OverLookGravityInTime(float time)
        {
            CNBBrickLauncher.Instance.BrickLaunchOutsideTrigger = false;
            _curAngularVelocity = 0;
            gameObject.layer = BelmeRixController.CNBBrickInitialLayer;
            _rb.gravityScale = 0;
            yield return new WaitForSecondsRealtime(time);
            CNBBrickLauncher.Instance.BrickLaunchOutsideTrigger = true;
            gameObject.layer = BelmeRixController.CNBBrickLayer;
            _rb.gravityScale = BelmeRixDataSetting.BrickFallDownGravityScale[LeftSplitCount];
            _curAngularVelocity = UnityEngine.Random.Range(0, 2) == 0 ? BelmeRixDataSetting.BrickAllLifeAngleVelocity : -BelmeRixDataSetting.BrickAllLifeAngleVelocity;
        }

        void Update()
        {
            // Overrides whatever spin the physics produced, so collisions never change how the
            // ball rotates.
            _rb.angularVelocity = _curAngularVelocity;

            var curPositionY = transform.localPosition.y;
            // Compares local y with the previous frame. The first frame after reuse compares
            // against the last value from the ball's previous life.
            IsFallingDown = curPositionY < _lastPositionY;

            _lastPositionY = curPositionY;
        }

        void RefreshBrickUI()
        {
            ShowBrickScore();
            _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game", $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_base");
            _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game", $"cnb_brick_{CurBrickInfo.BrickType.ToString().ToLower()}_shadow");

            RefreshBrickColor(false);
            ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
        }

        void ShowBrickScore()
        {
            // Numbers of 1000 and up show one decimal in thousands, so 1234 becomes "1.2k". Lower
            // values are floored at 1, so a ball at 0 still reads "1".
            var curScore = _curNumber >= 1000 ? (_curNumber / 1000f).ToString("F1") + "k" : $"{Mathf.Max((int)_curNumber, 1)}";
            _numberText.text = curScore;
        }

        void ChangeNumber(BelmeRixBaseObject belmeRixBaseObject)
        {
            var curFirePower = BelmeRixData.Instance.GetGamingCurFirePower();
            // Each bullet removes the player's current fire power, not a fixed 1.
            _curNumber -= curFirePower;

            ShowBrickScore();
            // RefreshBrickColor(true) runs here as an argument. It starts the base-colour fade and
            // resizes the text, and its returned colour is used to tint the hit effect.
            CNBBulletHitBrickEffectLauncher.Instance.LaunchBulletHitBrickEffect(belmeRixBaseObject.transform.GetComponent<RectTransform>().anchoredPosition,GetComponent<RectTransform>().anchoredPosition, CurBrickInfo.BrickSize, RefreshBrickColor(true));
        }

        void RefreshBrickTextSize()
        {
            _numberText.fontSize = _curNumber < 100 ? _brickScoreSizeList[0][LeftSplitCount] : _brickScoreSizeList[1][LeftSplitCount];
        }

        Color RefreshBrickColor(bool needChangeGradually)
        {
            RefreshBrickTextSize();

            // Takes the first threshold the number is below. BricksColorChangeLimit and
            // BrickColorList share indices, so with limits {10, 50, ...} a number of 30 picks
            // colour index 1. A number at or above every limit falls through to colour 0.
            for (int i = 0;i<CNBBrickLauncher.Instance.BricksColorChangeLimit.Length;i++)
            {
                if (_curNumber < CNBBrickLauncher.Instance.BricksColorChangeLimit[i])
                {
                    if (needChangeGradually)
                    {
                        _baseImg.DOKill(false);
                        _shadowImg.DOKill(false);
                        _baseImg.DOColor(ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]), 0.5f).SetUpdate(true);
                    }
                    else
                    {
                        _baseImg.DOKill(false);
                        _shadowImg.DOKill(false);
                        _baseImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]);
                    }
                    return ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]);
                }
            }

            return ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[0]);
        }

        void HitBrickAni()
        {
            // Scales out to HitBrickChangeSize over t, then to the mirror value 2 -
            // HitBrickChangeSize over 2t, then back to 1 over t. With 1.2 the ball goes to 1.2,
            // then 0.8, then 1.
            DOTween.Sequence()
                   .Append(transform.DOScale(Vector3.one * BelmeRixDataSetting.HitBrickChangeSize, BelmeRixDataSetting.HitBrickChangeSizeTime))
                   .Append(transform.DOScale(Vector3.one * (2 - BelmeRixDataSetting.HitBrickChangeSize), BelmeRixDataSetting.HitBrickChangeSizeTime*2))
                   .Append(transform.DOScale(Vector3.one, BelmeRixDataSetting.HitBrickChangeSizeTime));
        }

        void OnCollisionEnter2D(Collision2D other)
        {
            Object o = new Object();
            lock (o) { 
                var curBullet = other.gameObject.GetComponent<BelmeRixBaseObject>();

                if (curBullet != null && curBullet.GameObjectType == BelmeRixObjectType.Bullet)
                {
                    // The number must drop before CheckSplit so the despawn test sees the post-hit
                    // value.
                    ChangeNumber(curBullet);
                    // The hit still scores, but a ball that was just despawned is not animated.
                    bool despawned = CheckSplit();
                    AddScore();
                    if (!despawned)
                    {
                        HitBrickAni();
                    }
                }

                // Reuses the collided object's component to detect the bottom border. The bullet
                // branch above and this one cannot both match the same object.
                var cnbBorder = curBullet as CNBBorder;
                if (cnbBorder && cnbBorder.BorderType == CNBBorderType.Bottom)
                {
                    // Keeps the horizontal direction; a zero x speed counts as leftward. The
                    // upward speed is multiplied by sqrt(gravityScale), so the bounce height is
                    // the same for every size: a scale of 4 doubles the speed and gives the same
                    // apex.
                    _rb.velocity = new Vector2(_rb.velocity.x > 0 ? BelmeRixDataSetting.BrickBouncingSpeed[LeftSplitCount].x : -BelmeRixDataSetting.BrickBouncingSpeed[LeftSplitCount].x, BelmeRixDataSetting.BrickBouncingSpeed[LeftSplitCount].y * Mathf.Pow(BelmeRixDataSetting.BrickFallDownGravityScale[LeftSplitCount], 0.5f));

                    // The dust effect is placed at the ball's lower edge, half its width below the
                    // centre.
                    CNBBrickFallToTheGroundEffectLauncher.Instance.LaunchBrickFallToTheGroundEffect(GetComponent<RectTransform>().anchoredPosition - new Vector2(0,BelmeRixDataSetting.BrickSizeList[LeftSplitCount] / 2), CurBrickInfo.BrickSize);

                    if (LeftSplitCount >= 1)
                    {
                        // Only balls that can still split shake the camera. The shake preset name
                        // is the size name followed by "Shake".
                        ProCamera2DShake.Instance.Shake(this.CurBrickInfo.BrickSize.ToString() + "Shake");
                    }
                }
            }
        }
    }
}
