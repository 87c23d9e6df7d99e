/*
 * Runs one pooled coin or gem pickup from spawn to credit. Launch resets its state, sets its
 * sprite and size from the drop type and sends it drifting. After 0.3 s, or on touching the gun
 * carriage, AddCoin tweens the image to the launcher's coin icon, credits the controller, despawns
 * it and posts OnScoreCoinNumChange. Update runs a lifetime timer that flashes and then despawns
 * an uncollected pickup, and it pulls the pickup toward the gun carriage while the magnet bonus is
 * on. The object's layer serves as the collected flag that Launch and AddCoin share.
 */
using UnityEngine;
using System;
using System.Linq;
using CNBData;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace BelmeRix
{
    public class BelmeRixCoinCollection : BelmeRixBaseObject
    {
        /// <summary>
        /// Child objects keyed by name, filled in Awake; the code below looks up "CoinImage",
        /// "CoinValue" and "Star", so a prefab missing any of them throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        
        [SerializeField]
        private Sprite coinImg;
        [SerializeField]
        private Sprite diamondImg;
        
        private Rigidbody2D _rb;
        private int _coinValue;
        private BelmeRixCoinCollectionLauncher.DropType _dropType;
        private Vector2 coinImgSize = new Vector2(58f, 54f);
        private Vector2 diamondImgSize = new Vector2(64f, 56f);

        /// <summary>
        /// Launch time in UTC milliseconds, with zero meaning the timer is off; Update and the
        /// bottom-border hit set it back to zero so the exit flash starts at most once per launch.
        /// </summary>
        private long _appearTime;
        private int _jumpTimes;
    
        /// <summary>
        /// Tint table keyed by value; RefreshUI reads only key 1, so every pickup gets that tint
        /// whatever its value.
        /// </summary>
        private Dictionary<int, string> _coinCollectionColorDic = new Dictionary<int, string>()
        {
            {1,  "#FFEA1AFF"},
            {2,  "#4B77F9FF"},
            {5,  "#FF656AFF"},
            {10, "#E153DBFF"},
            {50, "#FFF40EFF"},
            {100, "#375DE0FF"},
            {250, "#B060FFFF"},
            {500, "#F2609DFF"}
        };
        
        /// <summary>
        /// True only while the bonus manager reports the magnet value as exactly 2; Update then
        /// pulls the pickup toward the gun carriage.
        /// </summary>
        private bool hasMagnet;

        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            gameObject.layer = BelmeRixController.CNBCollectionLayer;
            GameObjectType = BelmeRixObjectType.Collection;
            _rb = GetComponent<Rigidbody2D>();
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            
            // Reads the magnet state before any event arrives, since the subscriptions in Start
            // only report later changes.
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce);
        }
        
        void Start()
        {
            // These subscriptions are paired with the removals in OnDestroy, so the manager's
            // events stop holding the destroyed pickup.
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
        }
        
        void OnDestroy()
        {
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
        }

        private void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }
        
        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }
        
        private void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce)
            {
                hasMagnet = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce) == 2;
                Debug.Log("[GameCoinCollectionLauncher] : _additionFunctionValueHasMagnet -> " + hasMagnet);
            }
        }
        
        /// <summary>
        /// Prepares a pooled pickup for a new flight: clears the timer and drag, restores the
        /// collection layer so AddCoin can run again, sets sprite and label, and gives it a random
        /// velocity.
        /// </summary>
        public void Launch(BelmeRixCoinCollectionLauncher.DropType type, int coinValue, int isLeft)
        {
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce);
            _appearTime = TimeUtils.GetCurrentUTCMilliSeconds();
            _jumpTimes = 0;
            
            // Zero drag plus the zero gravity set in RefreshPhysicsInfo keep the launch velocity
            // constant until a collision or the magnet changes it.
            _rb.drag = 0;

            _dropType = type;
            _coinValue = coinValue;
            
            RefreshPhysicsInfo();
            RefreshUI();

            // speedY uses the integer overload of Range, whose upper bound is exclusive, so it is
            // a whole number from -15 to -6 and every pickup starts heading down.
            var speedX = UnityEngine.Random.Range(-20f, 20f);
            var speedY = UnityEngine.Random.Range(-15, -5);
            
            _rb.velocity = new Vector2(speedX, speedY);

            // Every launched pickup starts flying to the icon after 0.3 s, unless touching the
            // gun carriage started it first.
            StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
            {
                AddCoin();
            }, 0.3f));
        }

        private void RefreshPhysicsInfo()
        {
            // Resetting the layer here is what re-arms AddCoin's once-only check for a reused
            // object.
            gameObject.layer = BelmeRixController.CNBCollectionLayer;
            _rb.gravityScale = 0;
        }
        
        private void RefreshUI()
        {
            HideStar();

            var coinImageObj = _allObjects["CoinImage"];
            var coinScoreObj = _allObjects["CoinValue"];

            // Undoes the position and scale left by AddCoin's tween; the image is shown and the
            // value label hidden, though the label's text is still set below.
            ResetObj(coinImageObj, true);
            ResetObj(coinScoreObj, false);
            
            switch (_dropType)
            {
                case BelmeRixCoinCollectionLauncher.DropType.Gem:
                    coinImageObj.GetComponent<Image>().sprite = diamondImg;
                    coinImageObj.GetComponent<RectTransform>().sizeDelta = diamondImgSize;                    
                    ShowStar();
                    break;
                case BelmeRixCoinCollectionLauncher.DropType.Coin:
                    coinImageObj.GetComponent<Image>().sprite = coinImg;
                    coinImageObj.GetComponent<RectTransform>().sizeDelta = coinImgSize;
                    break;
            }
            
            coinImageObj.GetComponent<Image>().color = ColorUtil.HexToColor(_coinCollectionColorDic[1]);
            
            coinScoreObj.GetComponent<Text>().text = "$" + _coinValue;
        }

        private void ResetObj(GameObject obj, bool active)
        {
            var rt = obj.transform as RectTransform;
            rt.anchoredPosition = Vector3.zero;
            rt.localScale = Vector3.one;
            
            obj.SetActive(active);
        }

        private void ShowStar()
        {
            _allObjects["Star"].GetComponent<ParticleSystem>().Play();
        }

        private void HideStar()
        {
            _allObjects["Star"].GetComponent<ParticleSystem>().Stop();
        }

        /// <summary>
        /// Only turns gravity off and resizes the coin image; it does not go through Launch, so
        /// layer, timer and velocity keep whatever values they had.
        /// </summary>
        public void SetOfflineCoin(Vector2 size)
        {
            _rb.gravityScale = 0;
                        
            List<string> colors = _coinCollectionColorDic.Values.ToList();

            var coin = _allObjects["CoinImage"].GetComponent<Image>();
            coin.GetComponent<RectTransform>().sizeDelta = size;
        }
        
        void Update()
        {
            // The first test skips a zero timer, and zeroing the timer before starting the flash
            // stops a new flash from starting on every later frame.
            if (_appearTime != 0 && TimeUtils.GetCurrentUTCMilliSeconds() - _appearTime >= BelmeRixDataSetting.CoinCollectionExitTime * 1000)
            {
                _appearTime = 0;
                StartCoroutine(CoinImageFlash(_allObjects["CoinImage"].GetComponent<Image>(), () =>
                {
                    TrashMan.despawn(gameObject);
                }));
            }


            // MoveTowards moves the pickup at most 50 world units per second toward the gun
            // carriage and never past its position.
            if (hasMagnet)
            {
                transform.position =
                    Vector3.MoveTowards(transform.position, CNBGunCarriage.Instance.transform.position, Time.deltaTime*50);
            }
        }

        /// <summary>
        /// Fading to 0 over 0.25 s with 8 yoyo loops takes 8 × 0.25 = 2 s, matching the realtime
        /// wait; the zero-length fade back to 1 leaves the image opaque before end runs.
        /// </summary>
        private IEnumerator CoinImageFlash(Graphic target, Action end)
        {
            target.DOFade(0, 0.25f).SetLoops(8, LoopType.Yoyo).SetEase(Ease.Linear);
            yield return new WaitForSecondsRealtime(2f);
            target.DOFade(1, 0);
            
            if (end != null) end();
        }
        
        void OnCollisionEnter2D(Collision2D other)
        {
            var baseObj = other.gameObject.GetComponent<BelmeRixBaseObject>();
            if(baseObj != null)
            {
                if (baseObj.GameObjectType == BelmeRixObjectType.GunCarriage)
                {
                    AddCoin();
                }

                if (baseObj.GameObjectType == BelmeRixObjectType.Border)
                {
                    var border = baseObj as CNBBorder;
                    
                    // The bottom border removes the pickup at once and clears the timer, so no
                    // exit flash follows.
                    if (border != null && border.BorderType == CNBBorderType.Bottom)
                    {
                        _appearTime = 0;
                        TrashMan.despawn(gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Called from the 0.3 s delay and from a gun-carriage hit; only the first call of a launch
        /// starts the tween that credits _coinValue on completion.
        /// </summary>
        private void AddCoin()
        {
            // Awake and Launch (through RefreshPhysicsInfo) are the shown places that set the
            // layer back to the collection layer and re-arm this check.
            if (gameObject.layer == BelmeRixController.CNBIsolateLayer)
            {
                return;
            }
            _rb.gravityScale = 0;
            var coinImageObj = _allObjects["CoinImage"];

            gameObject.layer = BelmeRixController.CNBIsolateLayer;
            // Moves the image's world position to the launcher's icon over 0.5 s with an InQuart
            // ease, slow at first and fast at the end; the icon position is read once, when the
            // tween is built.
            DOTween.Sequence().Join(DOTween.To(() => coinImageObj.transform.position,
                                            (v) => coinImageObj.transform.position = v, 
                                            MonoSingleton<BelmeRixCoinCollectionLauncher>.Instance.GetCoinIcon().gameObject.transform.position, 0.5f)
                        .SetEase(Ease.InQuart)).OnComplete(() =>
            {                
                // Runs when the 0.5 s tween completes, and _coinValue is read at that moment
                // rather than when AddCoin started.
                MonoSingleton<BelmeRixController>.Instance.AddCoin(_coinValue);

                coinImageObj.SetActive(false);
                HideStar();
                
                TrashMan.despawn(gameObject);
                
                Hashtable hashTable = new Hashtable
                {
                    { "AddScoreCoin", _coinValue},
                };
                NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnScoreCoinNumChange, hashTable);
            }); 
        }

        /// <summary>
        /// Plays a 1.2 s sequence on graphic that starts from alpha 0: 0.5 s rising while tinting
        /// to the given hex colour and scaling to 1.2, a 0.2 s pause, then 0.5 s fading to clear
        /// and scaling back to 1, and finally calls complete.
        /// </summary>
        private void FlyTo(Graphic graphic, Action complete)
        {
            RectTransform rectTrans = graphic.rectTransform;
            Color color = graphic.color;
            color.a = 0;
            graphic.color = color;

            Sequence sequence = DOTween.Sequence();
            Tweener up = rectTrans.DOLocalMoveY(rectTrans.localPosition.y + 200f, 0.5f);
            // Both targets are computed from the starting position, so down ends 400 above it,
            // another 200 beyond where up stopped.
            Tweener down = rectTrans.DOLocalMoveY(rectTrans.localPosition.y + 400f, 0.5f);
            
            Tweener scaleUp = rectTrans.DOScale(1.2f, 0.5f);
            Tweener scaleDown = rectTrans.DOScale(1f, 0.5f);
            
            Tweener colorRed = graphic.DOColor(ColorUtil.HexToColor("#FF00007F"), 0.5f);
            Tweener colorClear = graphic.DOColor(new Color(color.r, color.g, color.b, 0), 0.5f);

            sequence.Append(up);
            sequence.Join(colorRed);
            sequence.Join(scaleUp);
            sequence.AppendInterval(0.2f);
            
            sequence.Append(down);
            sequence.Join(colorClear);
            sequence.Join(scaleDown);
            
            sequence.OnComplete(() =>
            {
                if (complete != null) complete();
            });
            
            sequence.Play();
        }
    }
}
