/*
 * Runs one ball-shaped brick in the "Popodino" mode, whose behaviour depends on its
 * CNBPopodinoType. Launch reads the info, sets size, collider and layer, and then draws the brick
 * for its type through RefreshPopodinoUI. OnCollisionEnter2D dispatches bullet hits on the same
 * type. Some types lose number through ChangeNumber and leave through CheckSplit, and others gain
 * a falling Rigidbody2D or post a bomb notification. _curNumber, CurBrickInfo and _rb are shared
 * by all of these, so Launch must run before any hit is handled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CNBRoot;
using CNBUtil;
using CNBView;
using CNBData;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;


namespace BelmeRix
{
    public class CNBPopodino : CNBRoot.CNBBrickBase
    {
        /// <summary>
        /// Adds the Popodino type to the base brick info. Launch casts its info argument to this
        /// class, so passing a plain base info there throws an invalid cast.
        /// </summary>
        public class CNBPopodinoInfo : CNBRoot.CNBBrickBase.CNBBrickBaseInfo
        {
            public CNBPopodinoType PopodinoType;
        }

        public enum CNBPopodinoType
        {
            Normal,
            Unattack,
            AttackDown,
            Bomb,
            Tool,
        }
        /// <summary>
        /// Child objects found in Awake, keyed by object name. Looking up a name that is not
        /// present throws, because the Dictionary indexer is used.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;

        /// <summary>
        /// Removed on defeat, on contact with the gun carriage and at the bottom border. Unattack
        /// and AttackDown hits add it back, so a null value means the brick is not falling.
        /// </summary>
        private Rigidbody2D _rb;

        private CircleCollider2D _collider;

        private Image _baseImg;

        private Image _shadowImg;
        Image bottomShadow;
        private Image _itemImg;
        private Text _numberText;
        private float shadowUpDis = 20f;
        private float shadowYSize = 18f;
        private float bottomCollisionY;
        private Color shadowColor;
        /// <summary>
        /// Font size applied to the number text by RefreshBrickTextSize.
        /// </summary>
        private int _popodinoModeBrickScoreSizeList = 60;
        [HideInInspector]
        public bool HasCheckGuide = false;
        [HideInInspector]
        public bool IsFallingDown = false;
        /// <summary>
        /// The Tool icon cycle. It is kept so that a relaunch can stop the old cycle before it
        /// starts a new one.
        /// </summary>
        private Coroutine coroutine;

        /// <summary>
        /// The three icons shown in turn by DownRows. The random start index and the modulo there
        /// both assume exactly three entries.
        /// </summary>
        private string[] itemPics = new string[]
            {
                "cnb_spin_icon_double_fire_speed",
                "cnb_spin_icon_magnet_force",
                "cnb_spin_icon_double_coins"
            };

        private void Awake()
        {
            GameObjectType = BelmeRixObjectType.Brick;
            // Sets the layer in Awake and again in Launch, so a pooled object that was moved to
            // another layer while active comes back on the brick layer.
            gameObject.layer = BelmeRixController.CNBBrickLayer;
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            _baseImg = _allObjects["BaseImage"].GetComponent<Image>();
            _shadowImg = _allObjects["ShadowImage"].GetComponent<Image>();

            _numberText = _allObjects["Number"].GetComponent<Text>();
            bottomShadow = _allObjects["bottomShadow"].GetComponent<Image>();
            _rb = GetComponent<Rigidbody2D>();
            _collider = GetComponent<CircleCollider2D>();
            // The colour is read once here, before anything else changes the bottom shadow.
            shadowColor = bottomShadow.color;
        }
        /// <summary>
        /// 当数字小于1时候销毁
        /// </summary>
        protected override bool CheckSplit()
        {
            // Any value below 1 counts as defeated. For example 0.4 is removed, even though
            // ShowBrickScore still shows it as "1".
            if (_curNumber < 1)
            {
                if (_rb != null)
                {
                    // The rigidbody is destroyed and the field cleared before the object is
                    // despawned, so a reused pooled object starts with no falling body.
                    Destroy(_rb);
                    _rb = null;
                }
                TrashMan.despawn(gameObject);
                if (Singleton<CNBDataMananger>.Instance.VibrateStatu)
                {
                    TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light);
                }
                // Returns true only when the brick was removed. The Bomb case relies on this to
                // post its notification once.
                return true;
            }
            return false;
        }
        public override void Launch(CNBBrickBaseInfo info, Vector2 initialSpeed, bool outLaunch = false, RigidbodyType2D rbType = RigidbodyType2D.Dynamic)
        {
            // Unattack, AttackDown, Bomb and Tool set a flowing material on the shadow. Clearing
            // it first stops a pooled object that is reused as Normal from keeping the old effect.
            _shadowImg.material = null;
            _curNumber = info.InitialNumber;
            LeftSplitCount = info.SplitCount;
            CurBrickInfo =(CNBPopodinoInfo) info;
            // The size is the split count cast to CNBBrickSize. ChangeNumber passes it on to the
            // hit effect.
            CurBrickInfo.BrickSize = (CNBBrickSize)info.SplitCount;
            HasCheckGuide = true;
            // Drawing has to come after CurBrickInfo and _curNumber are set, because the switch
            // reads the type and ShowBrickScore reads the number.
            RefreshPopodinoUI();
            bottomShadow.gameObject.SetActive(false);
            (transform as RectTransform).sizeDelta = Vector2.one * BelmeRixDataSetting.PopodinoModeBrickSize;
            // A fixed radius in local units. It does not follow PopodinoModeBrickSize.
            _collider.radius = 52;
            gameObject.layer = BelmeRixController.CNBBrickLayer;
            _shadowImg.transform.localRotation = Quaternion.identity;
        }
        /// <summary>
        /// 发射宝宝砖块
        /// </summary>
        public void LaunchPopodinoBrick(CNBPopodinoInfo info)
        {
            // Every Popodino launch has zero initial speed and uses the default Dynamic type,
            // which Launch ignores.
            Launch(info, new Vector2(0, 0));
        }
        public void LaunchPopodinoUnattackBrick(CNBPopodinoInfo info)
        {
            // Each of these variants writes the type into the caller's info object, so the object
            // keeps that type after the call.
            info.PopodinoType = CNBPopodinoType.Unattack;
            LaunchPopodinoBrick(info);
        }

        public void LaunchPopodinoAttackDownBrick(CNBPopodinoInfo info)
        {
            info.PopodinoType = CNBPopodinoType.AttackDown;
            LaunchPopodinoBrick(info);
        }

        public void LaunchPopodinoBombBrick(CNBPopodinoInfo info)
        {
            info.PopodinoType = CNBPopodinoType.Bomb;
            LaunchPopodinoBrick(info);
        }

        public void LaunchPopodinoToolBrick(CNBPopodinoInfo info)
        {
            info.PopodinoType = CNBPopodinoType.Tool;
            LaunchPopodinoBrick(info);
        }

        public override void ChangeNumberColor(Color changeColor, bool needChangeImmediately = true)
        {
            if (needChangeImmediately)
            {
                // Killing tweens first stops a running colour tween from overwriting the colour
                // that is set here.
                _numberText.DOKill();
                _numberText.color = changeColor;
            }
            else
            {
                // The twinkle coroutine is started only while the object is active, because Unity
                // cannot start a coroutine on an inactive GameObject.
                if (gameObject.activeSelf)
                {
                    StartCoroutine(MonoSingleton<BelmeRixController>.Instance.TargetColorTwinkle(_numberText, changeColor, 0.18f, 5));
                }
            }
        }
        private void RefreshBrickUI()
        {
            ShowBrickScore();
            _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    "cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_base");
            _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                    "cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_shadow");
            RefreshBrickColor(false);
            ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
        }

        /// <summary>
        /// 刷新宝宝玩法相关
        /// </summary>
        private void RefreshPopodinoUI()
        {
            _baseImg.gameObject.SetActive(true);
            // Every type starts from the first palette colour. Only Normal recolours it
            // afterwards, through RefreshBrickColor.
            _baseImg.color = MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[0].HexToColor();
            // _itemImg is looked up on each refresh. It is hidden here and shown again only by the
            // Tool case.
            _itemImg = _allObjects["ItemImage"].GetComponent<Image>();
            _itemImg.gameObject.SetActive(false);
            switch ((CurBrickInfo as CNBPopodinoInfo).PopodinoType)
            {
                case CNBPopodinoType.Normal:
                    ShowBrickScore();
                    _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                        "cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_base");
                    _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                        "cnb_bubble_" + CurBrickInfo.BrickType.ToString().ToLower() + "_shadow");
                    RefreshBrickColor(false);
                    ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
                    break;
                case CNBPopodinoType.Unattack:
                    // Unattack and Bomb show no number, so earlier text is cleared instead of
                    // calling ShowBrickScore.
                    _numberText.text = string.Empty;
                    _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                        "cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_base");
                    _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                                      "cnb_brick_popodino_stone");
                    _shadowImg.material = AssetUtils.GetMaterial("cnb_flow_light_ball", null);
                    break;
                case CNBPopodinoType.AttackDown:
                    ShowBrickScore();
                    RefreshBrickTextSize();
                    _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                        "cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_base");
                    _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                                      "cnb_brick_popodino_attackdown");
                    _shadowImg.material = AssetUtils.GetMaterial("cnb_flow_light_ball", null);
                    break;
                case CNBPopodinoType.Bomb:
                    _numberText.text = string.Empty;
                    _baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                       "cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_base");
                    _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                                    "cnb_brick_popodino_bomb");
                    _shadowImg.material = AssetUtils.GetMaterial("cnb_flow_light_ball", null);
                    break;
                case CNBPopodinoType.Tool:
                    _numberText.text = string.Empty;
                    // Tool hides the base image and shows the cycling item icon.
                    _baseImg.gameObject.SetActive(false);
                    _itemImg.gameObject.SetActive(true);
                    _shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game",
                                      "cnb_brick_popodino_tools");
                    _shadowImg.material = AssetUtils.GetMaterial("cnb_flow_light_ball", null);
                    if(coroutine!=null)
                    {
                        // Stops the cycle from an earlier launch, so that two cycles never swap
                        // the same image.
                        StopCoroutine(coroutine);
                        coroutine = null;
                    }
                    System.Random random = new System.Random();
                    // Next(0, 3) returns 0, 1 or 2, which is a valid start index into itemPics.
                    coroutine=StartCoroutine(DownRows(random.Next(0, 3)));
                    break;
            }
        }

        IEnumerator DownRows(int startIndex)
        {
            int index = startIndex;
            // The loop ends when the object is deactivated, for example when it is despawned, or
            // when a relaunch changes the type away from Tool.
            while (this.gameObject!=null&&this.gameObject.activeSelf&&(CurBrickInfo as CNBPopodinoInfo).PopodinoType == CNBPopodinoType.Tool)
            {
                _itemImg.sprite = CNBSpriteLoadHelper.LoadSprite("Spin", itemPics[index]);
                index++;
                // Wraps the index from 2 back to 0. Each 0.08 s step shows the next of the three
                // icons.
                index %= 3;
                yield return new WaitForSeconds(0.08f);
            }
        }

        public override void Split()
        {
        }

        private void ShowBrickScore()
        {
            // Values of 1000 or more are shown in thousands with one decimal, so 2500 shows as
            // "2.5k". Smaller values are cut to whole numbers with a floor of 1, so 37.8 shows as
            // "37" and 0.3 shows as "1".
            _numberText.text = _curNumber >= 1000
                ? (_curNumber / 1000).ToString("F1") + "k"
                : (Mathf.Max((int)_curNumber, 1) + string.Empty);
        }

        private void ChangeNumber(BelmeRixBaseObject belmeRixBaseObject)
        {
            // Damage is the upgrade power times the current cannon's FirePower percentage bonus
            // times the base bullet power. For example, power 10 and FirePower 20 give 10 × 1.2 ×
            // BaseBulletFirePower.
            float score = Singleton<CNBUpgradeManager>.Instance.CurPowerProperty()
                * (1f + Singleton<CNBSkinManager>.Instance.CannonConditionDic[Singleton<CNBDataMananger>.Instance.CurrentCannonIDIndex].FirePower * 0.01f)
                * BelmeRixDataSetting.BaseBulletFirePower;
            _curNumber -= score;
            ShowBrickScore();
            // RefreshBrickColor(true) is called as an argument here. It starts the colour tween
            // and also passes the new colour on to the hit effect.
            CNBBulletHitBrickEffectLauncher.Instance.LaunchBulletHitBrickEffect(
                (belmeRixBaseObject.transform as RectTransform).anchoredPosition, (transform as RectTransform).anchoredPosition, CurBrickInfo.BrickSize, RefreshBrickColor(true));
        }
        private void RefreshBrickTextSize()
        {
            _numberText.fontSize = _popodinoModeBrickScoreSizeList;
        }

        private Color RefreshBrickColor(bool needChangeGradually)
        {
            // The text size is reset on every colour refresh.
            RefreshBrickTextSize();
            //依次对颜色临界值判断
            //如果已经超出颜色临界值,则不再判断最后的颜色不更改
            for (int i = 0; i < MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit.Length; i++)
            {
                // Picks the first limit that the number is below. For example, with limits {10,
                // 50, 100} and a number of 30, index 1 is chosen and BrickColorList[1] is used.
                if (_curNumber < MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit[i])
                {
                    if (needChangeGradually)
                    {
                        _baseImg.DOKill();
                        _shadowImg.DOKill();
                        _baseImg.DOColor(MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[i].HexToColor(), 0.5f).SetUpdate(true);
                    }
                    else
                    {
                        _baseImg.DOKill();
                        _shadowImg.DOKill();
                        _baseImg.color = MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[i].HexToColor();
                    }
                    // The tween is not awaited, so the target colour is returned at once.
                    return MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[i].HexToColor();
                }
            }
            // If the number is at or above every limit, the image keeps its colour and the first
            // palette colour is returned for the hit effect.
            return MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[0].HexToColor();
        }
        private void HitBrickAni()
        {
            // A squash and bounce. With a change size of 1.2 the scale goes to 1.2, then to 0.8
            // over twice the time, and then back to 1.
            var seq = DOTween.Sequence();
            seq.Append(transform.DOScale(BelmeRixDataSetting.HitBrickChangeSize * Vector3.one,
                               BelmeRixDataSetting.HitBrickChangeSizeTime));
            seq.Append(transform.DOScale((2 - BelmeRixDataSetting.HitBrickChangeSize) * Vector3.one,
                               BelmeRixDataSetting.HitBrickChangeSizeTime * 2));
            seq.Append(transform.DOScale(1 * Vector3.one,
                               BelmeRixDataSetting.HitBrickChangeSizeTime));
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            lock (new UnityEngine.Object())
            {
                BelmeRixBaseObject belmeRixBaseObject = other.gameObject.GetComponent<BelmeRixBaseObject>();
                if (belmeRixBaseObject != null && belmeRixBaseObject.GameObjectType == BelmeRixObjectType.Bullet)
                {
                    switch ((CurBrickInfo as CNBPopodinoInfo).PopodinoType)
                    {
                        // Normal is the plain case: it takes damage, may be removed, adds score
                        // and bounces.
                        case CNBPopodinoType.Normal:
                            ChangeNumber(belmeRixBaseObject);
                            CheckSplit();
                            AddScore();
                            HitBrickAni();
                            break;
                        case CNBPopodinoType.Unattack:
                            // An Unattack brick takes no damage. The first hit gives it a heavy
                            // rigidbody with strong gravity so that it falls, and later hits do
                            // nothing while it is still falling.
                            if (_rb == null)
                            {
                                _rb = gameObject.AddComponent<Rigidbody2D>();
                                try
                                {
                                    _rb.mass = 800;
                                    _rb.gravityScale = 5;
                                }
                                catch (System.Exception ex) { }
                            }
                            break;
                        // AttackDown both starts falling on the first hit and takes damage on
                        // every hit.
                        case CNBPopodinoType.AttackDown:
                            if (_rb == null)
                            {
                                _rb = gameObject.AddComponent<Rigidbody2D>();
                                try
                                {
                                    _rb.mass = 800;
                                    _rb.gravityScale = 5;
                                }
                                catch (System.Exception ex) { }
                            }
                            ChangeNumber(belmeRixBaseObject);
                            CheckSplit();
                            AddScore();
                            HitBrickAni();
                            break;
                        case CNBPopodinoType.Bomb:
                            // No damage is applied here, so the check succeeds only if the number
                            // is already below 1. On removal, the brick's anchored position is
                            // posted under "PopodinoBomb".
                            if (CheckSplit())
                            {
                                Hashtable info = new Hashtable();
                                info.Add("PopodinoBomb", (transform as RectTransform).anchoredPosition);
                                NotificationCenter.DefaultCenter.PostNotification(this, "OnPopodinoBombSplit", info);
                            }
                            break;
                        case CNBPopodinoType.Tool:
                            // A Tool brick is checked and scored but does not lose number on a
                            // hit.
                            CheckSplit();
                            AddScore();
                            break;
                    }
                }
                else if (belmeRixBaseObject != null && belmeRixBaseObject.GameObjectType == BelmeRixObjectType.GunCarriage)
                {
                    // Touching the gun carriage removes the rigidbody, which stops the fall that
                    // an earlier hit started.
                    Destroy(_rb);
                    _rb = null;
                }
                CNBBorder cnbBorder = belmeRixBaseObject as CNBBorder;
                // Only a brick that is still falling, meaning it has a rigidbody, is removed when
                // it reaches the bottom border. A brick resting in place is not removed.
                if (cnbBorder && cnbBorder.BorderType == CNBBorderType.Bottom && _rb != null)
                {
                    Destroy(_rb);
                    TrashMan.despawn(gameObject);
                }
            }
        }
    }
}
