/*
 * Controls one brick in the plane mode, from launch through bullet hits to despawn or wrap-around.
 * Awake caches child objects by name and sets three hook delegates that subclasses replace after
 * calling base.Awake. Launch resets the number, layer, colours, size and velocity, then runs the
 * UI hook. A bullet hit lowers the number by fire power divided by defenseParam. It then despawns
 * the brick via CheckSplit once the number falls below 1, or plays a hit animation and briefly
 * slows it. Border collisions either despawn the brick, move it from the bottom back to the top,
 * or turn it back down at the top.
 */
namespace BelmeRix
{
	using CNBData;
	using CNBRoot;
	using CNBUtil;
	using DG.Tweening;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class CNBPlaneBrick : CNBBrickBase
	{
		protected delegate void DoRefreshBrickUI();

		protected delegate void DoAfterCollisionEnter();

		protected delegate void DoAfterSplit();

		/// <summary>
		/// Subclasses clear these flags in their UI hook; canAttack false means bullet hits do not
		/// lower the number, and such a brick despawns at the bottom border.
		/// </summary>
		protected bool canChangeBrickColor = true;

		protected bool canShowBrickText = true;

		protected bool canAttack = true;

		/// <summary>
		/// Divisor on each hit's damage: with fire power 10 and defenseParam 4 a hit removes 2.5.
		/// </summary>
		protected float defenseParam = 1f;

		/// <summary>
		/// Layer the brick returns to once OverLookGravityInTime sees it inside the screen;
		/// recomputed on every launch.
		/// </summary>
		private int curBrickLayer = BelmeRixController.CNBBrickLayer;

		public Dictionary<string, GameObject> _allObjects;

		public Rigidbody2D _rb;

		protected CircleCollider2D _collider;

		protected Image _baseImg;

		protected Image _base2Img;

		protected Image _shadowImg;

		protected Text _numberText;

		protected GameObject SubBrick;

		[HideInInspector]
		public bool HasCheckGuide;

		/// <summary>
		/// Updated each frame by comparing local y with the previous frame's value.
		/// </summary>
		[HideInInspector]
		public bool IsFallingDown;

		/// <summary>
		/// Given a random sign at launch and reapplied every frame in Update.
		/// </summary>
		protected float _curAngularVelocity;

		protected Vector2 screenSize;

		protected Vector2 normalSpeed;

		protected DoRefreshBrickUI doRefreshBrickUI;

		protected DoAfterCollisionEnter doAfterCollisionEnter;

		protected DoAfterSplit doAfterSplit;

		/// <summary>
		/// Millisecond timestamp of the last bullet hit; hits closer together than 200 ms keep the
		/// slow-down from being restored.
		/// </summary>
		private long lastAttackTime;

		/// <summary>
		/// Non-null while a coroutine is held here, such as RestoreSpeed. CheckSplit and border
		/// despawns stop it before the brick returns to the pool.
		/// </summary>
		protected Coroutine attackCoroutine;

		private float _lastPositionY;

		protected void Awake()
		{
			GameObjectType = BelmeRixObjectType.Brick;
			// Children are looked up by name, so every key read with the indexer must exist or the
			// dictionary throws; only Base2Image is optional.
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
			_baseImg = _allObjects["BaseImage"].GetComponent<Image>();
			if (_allObjects.ContainsKey("Base2Image"))
			{
				_base2Img = _allObjects["Base2Image"].GetComponent<Image>();
			}
			_shadowImg = _allObjects["ShadowImage"].GetComponent<Image>();
			_numberText = _allObjects["Number"].GetComponent<Text>();
			SubBrick = _allObjects["SubBrick"];
			_rb = GetComponent<Rigidbody2D>();
			_collider = GetComponent<CircleCollider2D>();
			screenSize = BelmeRixDataSetting.ScreenBorderSize;
			// Default UI hook: sprite names come from the lower-cased brick type. For Ball they
			// are "cnb_brick_ball_base" and "cnb_brick_ball_shadow_old", the "_old" suffix being
			// added only for Ball.
			doRefreshBrickUI = delegate
			{
				ShowBrickScore();
				_baseImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_base");
				_shadowImg.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_shadow" + ((CurBrickInfo.BrickType == CNBBrickType.Ball) ? "_old" : string.Empty));
				RefreshBrickColor(false);
				ChangeNumberColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
			};
			doAfterCollisionEnter = delegate
			{
			};
			doAfterSplit = delegate
			{
			};
		}

		private void OnDestroy()
		{
		}

		private void OnSnowBrickBoom()
		{
		}

		protected override bool CheckSplit()
		{
			// A number below 1 removes the brick: tweens on SubBrick are killed, the split hook
			// runs, any held coroutine is stopped and the object goes back to the pool. Returning
			// true tells the caller not to animate it.
			if (_curNumber < 1f)
			{
				DOTween.Kill(SubBrick);
				doAfterSplit();
				if (attackCoroutine != null)
				{
					StopCoroutine(attackCoroutine);
					attackCoroutine = null;
				}
				TrashMan.despawn(gameObject);
				// Light haptic feedback only when the vibration setting is on.
				if (CNBDataMananger.Instance.VibrateStatu)
				{
					TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light);
				}
				return true;
			}
			return false;
		}

		public override void Launch(CNBBrickBaseInfo info, Vector2 initialSpeed, bool outLaunch = false, RigidbodyType2D rbType = RigidbodyType2D.Dynamic)
		{
			// BombSplit bricks never loop, so they despawn at the bottom border instead of
			// reappearing at the top.
			if (info.PlaneBrickTypeType == CNBPlaneBrickType.BombSplit)
			{
				info.NoLoop = true;
			}
			curBrickLayer = BelmeRixController.CNBBrickLayer;
			// Only looping Normal non-Ball bricks use the collision-brick layer, the one
			// OnCollisionEnter2D uses for brick-to-brick bouncing; all others use the plain brick
			// layer.
			if (info.PlaneBrickTypeType == CNBPlaneBrickType.Normal && !info.NoLoop)
			{
				curBrickLayer = ((info.BrickType == CNBBrickType.Ball) ? BelmeRixController.CNBBrickLayer : BelmeRixController.CNBCollisionBrickLayer);
			}
			_curAngularVelocity = ((UnityEngine.Random.Range(0, 2) == 0) ? BelmeRixDataSetting.BrickAllLifeAngleVelocity : (-BelmeRixDataSetting.BrickAllLifeAngleVelocity));
			_curNumber = info.InitialNumber;
			_oldNumber = info.InitialNumber;
			LeftSplitCount = info.SplitCount;
			CurBrickInfo = info;
			// Size enum is derived by casting the split count.
			CurBrickInfo.BrickSize = (CNBBrickBase.CNBBrickSize)info.SplitCount;
			HasCheckGuide = false;
			// Diamonds take the first diamond colour and show the blurred second image; other
			// types take the first normal colour and hide it.
			if (CurBrickInfo.BrickType == CNBBrickType.Diamond)
			{
				_baseImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickDiamondColorList[0]);
				if (_base2Img != null)
				{
					_base2Img.gameObject.SetActive(true);
					_base2Img.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickDiamondBlurColorList[0]);
				}
			}
			else
			{
				_baseImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[0]);
				if (_base2Img != null)
				{
					_base2Img.gameObject.SetActive(false);
				}
			}
			// Physics info first sets the brick's layer, and the coroutine started below then
			// moves it straight to the top layer until it is inside the screen.
			RefreshBrickPhysicsInfo();
			// The UI hook runs after _curNumber is set, so subclasses that scale the number scale
			// the value just launched.
			RefreshBrickUI();
			StartCoroutine(OverLookGravityInTime());
			// Velocity and body type are applied last, after size and layer are in place.
			_rb.velocity = initialSpeed;
			normalSpeed = initialSpeed;
			_rb.bodyType = rbType;
		}

		private void RefreshBrickPhysicsInfo()
		{
			(transform as RectTransform).sizeDelta = Vector2.one * CurBrickInfo.BrickSizeNum;
			(SubBrick.transform as RectTransform).sizeDelta = Vector2.one * CurBrickInfo.BrickSizeNum * 1.25f;
			if (_collider != null)
			{
				_collider.radius = CurBrickInfo.BrickSizeNum / 2f;
			}
			_rb.gravityScale = 0f;
			gameObject.layer = curBrickLayer;
		}

		public override void Split()
		{
		}

		public override void ChangeNumberColor(Color changeColor, bool needChangeImmediately = true)
		{
			// An immediate change kills running text tweens first so none overwrites the new
			// colour.
			if (needChangeImmediately)
			{
				DOTween.Kill(_numberText);
				_numberText.color = changeColor;
			}
			else if (gameObject.activeSelf)
			{
				StartCoroutine(BelmeRixController.Instance.TargetColorTwinkle(_numberText, changeColor, 0.18f, 5));
			}
		}

		private IEnumerator OverLookGravityInTime(bool isLoop = false)
		{
			gameObject.layer = BelmeRixController.CNBTopBrickLayer;
			// Keeps the brick on the top layer while |y| is at least (screen height − size − 10) /
			// 2. With a height of 1920 and size 100 the limit is 905, so a brick at 950 stays on
			// top until it passes below 905.
			while (Mathf.Abs(transform.localPosition.y) >= (BelmeRixDataSetting.ScreenBorderSize.y - CurBrickInfo.BrickSizeNum - 10f) / 2f)
			{
				yield return null;
			}
			gameObject.layer = curBrickLayer;
		}

		private void Update()
		{
			// Reset every frame so collisions cannot change the spin for longer than a frame.
			_rb.angularVelocity = _curAngularVelocity;
			float y = transform.localPosition.y;
			IsFallingDown = (y < _lastPositionY);
			_lastPositionY = y;
		}

		protected void RefreshBrickUI()
		{
			doRefreshBrickUI();
		}

		protected void ShowBrickScore()
		{
			RefreshBrickTextSize();
			// From 1000 up the text shows thousands with one decimal (1530 → "1.5k"). Below that
			// it shows the integer part, at least 1 (0.4 → "1").
			_numberText.text = ((_curNumber >= 1000f) ? (_curNumber / 1000f).ToString("F1") + "k" : (Mathf.Max((int)_curNumber, 1) + string.Empty));
		}

		private void ChangeNumber(BelmeRixBaseObject belmeRixBaseObject)
		{
			if (canAttack)
			{
				float delta = BelmeRixData.Instance.GetGamingCurFirePower() / defenseParam;
				_curNumber -= delta;
				if (canShowBrickText)
				{
					ShowBrickScore();
				}
				// The hit effect runs from the bullet's anchored position to the brick's, tinted
				// with the brick's current base colour.
				CNBBulletHitBrickEffectLauncher.Instance.LaunchBulletHitBrickEffect((belmeRixBaseObject.transform as RectTransform).anchoredPosition, (transform as RectTransform).anchoredPosition, CurBrickInfo.BrickSize, _baseImg.color);
			}
		}

		private void RefreshBrickTextSize()
		{
			// Integer division: size 100 gives font size 50, size 75 gives 37.
			_numberText.fontSize = CurBrickInfo.BrickSizeNum / 2;
		}

		protected Color RefreshBrickColor(bool needChangeGradually)
		{
			// Uses the first threshold the number is below. With limits 10 and 50, a number of 30
			// picks index 1. The returned colour always comes from the normal list, even for
			// diamonds. If no limit matches, the images are left as they are and the first normal
			// colour is returned.
			for (int i = 0; i < CNBBrickLauncher.Instance.BricksColorChangeLimit.Length; i++)
			{
				if (_curNumber < CNBBrickLauncher.Instance.BricksColorChangeLimit[i])
				{
					if (CurBrickInfo.BrickType == CNBBrickType.Ball)
					{
						_baseImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]);
					}
					else
					{
						_baseImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickDiamondColorList[i]);
						if (_base2Img != null)
						{
							_base2Img.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickDiamondBlurColorList[i]);
						}
					}
					return ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]);
				}
			}
			return ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[0]);
		}

		private void HitBrickAni()
		{
			// Scales to S, then to 2 − S over twice the time, then back to 1: with S = 1.1 that is
			// 1.1, 0.9, 1.0.
			DOTween.Sequence().Append(transform.DOScale(Vector3.one * BelmeRixDataSetting.HitBrickChangeSize, BelmeRixDataSetting.HitBrickChangeSizeTime)).Append(transform.DOScale(Vector3.one * (2f - BelmeRixDataSetting.HitBrickChangeSize), BelmeRixDataSetting.HitBrickChangeSizeTime * 2f)).Append(transform.DOScale(Vector3.one, BelmeRixDataSetting.HitBrickChangeSizeTime));
		}

		private void NormalSlowDown()
		{
			// Skipped while inactive, while a coroutine is already held, or when the previous hit
			// was within 200 ms. The caller stores the new hit time only after this call.
			if (!gameObject.activeSelf || TimeUtils.GetCurrentUTCMilliSeconds() - lastAttackTime <= 200 || attackCoroutine != null)
			{
				return;
			}
			// Normal bricks are halved, Fire and Stone keep their speed, and every other type is
			// cut to a third; RestoreSpeed applies the inverse factor.
			if (CurBrickInfo.PlaneBrickTypeType == CNBPlaneBrickType.Normal)
			{
				_rb.velocity = _rb.velocity / 2f;
			}
			else if (CurBrickInfo.PlaneBrickTypeType != CNBPlaneBrickType.Fire && CurBrickInfo.PlaneBrickTypeType != CNBPlaneBrickType.Stone)
			{
				_rb.velocity = _rb.velocity / 3f;
			}
			attackCoroutine = StartCoroutine(RestoreSpeed());
		}

		private IEnumerator RestoreSpeed()
		{
			while (true)
			{
				yield return new WaitForSeconds(0.2f);
				// Checks every 0.2 s and waits until 200 ms pass without a hit. It then scales
				// whatever the velocity is at that moment, including any change from bounces
				// meanwhile.
				if (TimeUtils.GetCurrentUTCMilliSeconds() - lastAttackTime <= 200)
				{
					continue;
				}
				if (CurBrickInfo.PlaneBrickTypeType == CNBPlaneBrickType.Normal)
				{
					_rb.velocity = _rb.velocity * 2f;
				}
				else if (CurBrickInfo.PlaneBrickTypeType != CNBPlaneBrickType.Fire && CurBrickInfo.PlaneBrickTypeType != CNBPlaneBrickType.Stone)
				{
					_rb.velocity = _rb.velocity * 3f;
				}
				break;
			}
			attackCoroutine = null;
		}

		private void OnParticleCollision(GameObject other)
		{
			BelmeRixBaseObject belmeRixBaseObject = other.gameObject.GetComponent<BelmeRixBaseObject>();
			// Particle contact with the gun carriage has the same effect as a direct collision:
			// the carriage goes to the invincible layer and Show(false) is called on it.
			if (belmeRixBaseObject != null && belmeRixBaseObject.GameObjectType == BelmeRixObjectType.GunCarriage)
			{
				CNBGunCarriage.Instance.ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
				CNBGunCarriage.Instance.Show(false);
			}
		}

		private void OnCollisionEnter2D(Collision2D other)
		{
			lock (new object())
			{
				// Brick-to-brick bounce applies only when both are on the collision-brick layer.
				// The brick is sent away from the other at the speed for its split count.
				if (other.gameObject.layer == BelmeRixController.CNBCollisionBrickLayer && gameObject.layer == BelmeRixController.CNBCollisionBrickLayer)
				{
					Vector3 otherPosition = other.transform.localPosition;
					Vector3 selfPosition = transform.localPosition;
					Vector2 offset = new Vector2(otherPosition.x - selfPosition.x, otherPosition.y - selfPosition.y);
					int speed = BelmeRixDataSetting.GetSinglePlaneBrickSpeedBySize(CurBrickInfo.SplitCount);
					Vector2 bounceVelocity = -offset.normalized * speed;
					// A bounce that is too flat gets its y forced to 2/5 of the speed with the
					// same sign. With speed 400 and a purely horizontal offset, y = 0 becomes
					// −160, since zero is not above zero.
					if (Mathf.Abs(bounceVelocity.y) < speed / 4f)
					{
						bounceVelocity.y = ((bounceVelocity.y > 0f) ? (speed * 2f / 5f) : (-speed * 2f / 5f));
					}
					_rb.velocity = bounceVelocity;
				}
				BelmeRixBaseObject belmeRixBaseObject = other.gameObject.GetComponent<BelmeRixBaseObject>();
				if (belmeRixBaseObject != null && belmeRixBaseObject.GameObjectType == BelmeRixObjectType.Bullet)
				{
					// Bullet hits outside the Gaming state are ignored entirely, including border
					// handling below.
					if (BelmeRixController.Instance.CurGameStatus != BelmeRixStatus.Gaming)
					{
						return;
					}
					destroyType = CNBBrickDestroyType.Bullet;
					// The collision hook runs before the number changes, so subclass growth
					// applies even on the hit that destroys the brick.
					doAfterCollisionEnter();
					ChangeNumber(belmeRixBaseObject);
					// The hit still scores, but a brick that was just despawned is not animated.
					bool despawned = CheckSplit();
					AddScore();
					if (!despawned)
					{
						HitBrickAni();
					}
					NormalSlowDown();
					// Stored after NormalSlowDown so that call compares against the previous hit.
					lastAttackTime = TimeUtils.GetCurrentUTCMilliSeconds();
				}
				else if (belmeRixBaseObject != null && belmeRixBaseObject.GameObjectType == BelmeRixObjectType.GunCarriage)
				{
					CNBGunCarriage.Instance.ChangeLayer(BelmeRixController.CNBGunCarriageInvincibleLayer);
					CNBGunCarriage.Instance.Show(false);
				}
				// Only borders reach the code below.
				if (!(belmeRixBaseObject is CNBBorder))
				{
					return;
				}
				// A brick still on the top layer ignores borders, so it can enter from above the
				// screen without being wrapped or bounced.
				if (gameObject.layer == BelmeRixController.CNBCollisionBrickLayer || gameObject.layer == BelmeRixController.CNBBrickLayer)
				{
					// Despawns when a non-attackable or non-looping brick hits the bottom, or when
					// a kinematic brick hits any border.
					if ((!canAttack && ((CNBBorder)belmeRixBaseObject).BorderType == CNBBorderType.Bottom) || _rb.bodyType == RigidbodyType2D.Kinematic || (CurBrickInfo.NoLoop && ((CNBBorder)belmeRixBaseObject).BorderType == CNBBorderType.Bottom))
					{
						destroyType = CNBBrickDestroyType.Outside;
						if (attackCoroutine != null)
						{
							StopCoroutine(attackCoroutine);
							attackCoroutine = null;
						}
						TrashMan.despawn(gameObject);
					}
					else if (((CNBBorder)belmeRixBaseObject).BorderType == CNBBorderType.Bottom)
					{
						// Moves the brick to just above the top edge. With height 1920 and size
						// 100 that is y = 1010, and the top layer is kept until the brick is back
						// below 905.
						transform.localPosition = new Vector3(transform.localPosition.x, CurBrickInfo.BrickSizeNum / 2 + BelmeRixDataSetting.ScreenBorderSize.y / 2f);
						StartCoroutine(OverLookGravityInTime(true));
					}
					else if (CurBrickInfo.PlaneBrickTypeType == CNBPlaneBrickType.Normal && ((CNBBorder)belmeRixBaseObject).BorderType == CNBBorderType.Top && _rb.velocity.y > 0f)
					{
						// Only a Normal brick still moving up is reversed; its x speed is kept.
						_rb.velocity = new Vector2(_rb.velocity.x, -_rb.velocity.y);
					}
				}
			}
		}

		private void OnCollisionExit2D(Collision2D other)
		{
			BelmeRixBaseObject belmeRixBaseObject = other.gameObject.GetComponent<BelmeRixBaseObject>();
			CNBBorder border = belmeRixBaseObject as CNBBorder;
			// Also catches a Normal brick leaving the top border while moving up or flat. A y
			// speed below 2 becomes −10 so the brick is sure to head down; otherwise y is negated.
			if (border != null && CurBrickInfo.PlaneBrickTypeType == CNBPlaneBrickType.Normal && border.BorderType == CNBBorderType.Top && _rb.velocity.y >= 0f)
			{
				_rb.velocity = new Vector2(_rb.velocity.x, (_rb.velocity.y < 2f) ? (-10f) : (-_rb.velocity.y));
			}
		}
	}
}
