/*
 * Shows what it costs to unlock the currently selected cannon skin and performs the unlock. Start
 * fills the prices, price colors and up to three condition labels, then subscribes the price
 * coloring to coin and diamond balance changes and wires the two buttons. A successful unlock on
 * either button runs the same steps: deduct the price, record the skin as unlocked, set the
 * launcher to the fire-speed mode, post the unlock notification and then raise OnUnlockNewPlane.
 * Each method reads the current skin ID afresh, so RefreshUI must be called after that ID changes
 * to update the price and condition texts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using BelmeRix;
using CNBData;
namespace CNBView
{
    public class CNBPlaneUpgradeViewLockView : MonoBehaviour
    {
        [SerializeField]
        Button _unlockWithCoin;
        [SerializeField]
        Button _unlockWithDiamond;
        [SerializeField]
        Text _coinPrice;
        [SerializeField]
        Text _diamondPrice;
        [SerializeField]
        Text[] _conditions;

        /// <summary>
        /// Raised last on a successful unlock, after the currency deduction and the notification;
        /// when left null it is skipped.
        /// </summary>
        public Action OnUnlockNewPlane;

        [SerializeField]
        BelmeRix.CNBStoreBulletLauncher bulletLauncher;


        void Start()
        {
            RefreshUI();
            // Balance changes only recolor the prices. The handlers are removed in OnDestroy so
            // the data manager stops calling this view once it is gone.
            Singleton<CNBDataMananger>.Instance.OnCoinChange += ChangePriceTextColor;
            Singleton<CNBDataMananger>.Instance.OnDiamondChange += ChangePriceTextColor;

            _unlockWithCoin.onClick.AddListener(() =>
            {
                var id = Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID;
                var condition = Singleton<CNBSkinManager>.Instance.CannonConditionDic[id];

                // The skin manager decides whether the coin unlock is allowed. Coins are deducted
                // only on this branch.
                if(Singleton<CNBSkinManager>.Instance.CanGetPlaneWithCoin(id))
                {
                    Singleton<CNBDataMananger>.Instance.Coin -= Singleton<CNBSkinManager>.Instance.CannonConditionDic[id].TypeCoinsNum;
                    Singleton<CNBSkinManager>.Instance.AddUnlockedSkinName(id);
                    bulletLauncher.ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUnlockNewCannon);
                    if (OnUnlockNewPlane != null) OnUnlockNewPlane();
                    return;
                }
                else
                {
                    // When the unlock is refused, the store opens on its coin page only if the
                    // coin price exceeds the balance. For example, a price of 500 with 300 coins
                    // opens it, while a refusal for any other reason does nothing.
                    if (condition.TypeCoinsNum > Singleton<CNBDataMananger>.Instance.Coin)
                    {
                        Hashtable table = new Hashtable() {
                            {"isCoin", true }
                        };
                        NotificationCenter.DefaultCenter.PostNotification(this, "OnShowStore", table);
                    }
                }
            });

            _unlockWithDiamond.onClick.AddListener(() =>
            {
                var price = Singleton<CNBSkinManager>.Instance.CannonConditionDic[Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID].TypeDiamondsNum;
                // A balance equal to the price is enough here: a price of 20 with 20 diamonds
                // unlocks and leaves 0. A short balance opens the store without the coin flag.
                if(price <= Singleton<CNBDataMananger>.Instance.Diamond)
                {
                    Singleton<CNBDataMananger>.Instance.Diamond -= price;
                    Singleton<CNBSkinManager>.Instance.AddUnlockedSkinName(Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID);
                    bulletLauncher.ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
                    NotificationCenter.DefaultCenter.PostNotification(this, BelmeRixNotificationConst.OnUnlockNewCannon);
                    if (OnUnlockNewPlane != null) OnUnlockNewPlane();
                    return;
                }
                else
                {
                    NotificationCenter.DefaultCenter.PostNotification(this, "OnShowStore");
                }
            });
        }

        void OnDestroy()
        {
            Singleton<CNBDataMananger>.Instance.OnCoinChange -= ChangePriceTextColor;
            Singleton<CNBDataMananger>.Instance.OnDiamondChange -= ChangePriceTextColor;
        }

        public void RefreshUI()
        {
            var id = Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID;
            var condition = Singleton<CNBSkinManager>.Instance.CannonConditionDic[id];

            _coinPrice.text = Singleton<CNBDataMananger>.Instance.NumberFormat(condition.TypeCoinsNum);
            _diamondPrice.text = Singleton<CNBDataMananger>.Instance.NumberFormat(condition.TypeDiamondsNum);

            ChangePriceTextColor();
            RefreshConditionTexts(id);
          
        }

        void RefreshConditionTexts(int id)
        {
            foreach (var item in _conditions)
            {
                item.gameObject.SetActive(false);
            }

            var conditions = Singleton<CNBSkinManager>.Instance.GetPlaneUnlockCondition(id);
            // The condition list holds texts at index 0 and hex colors at index 1, paired by
            // position, and at most three are shown. With five conditions and three labels, the
            // first three show; with two, the third label stays hidden. If there are fewer labels
            // than conditions to show, every label stays hidden.
            var conditionCount = conditions[0].Count;
            var showConditionCount = conditionCount > 3 ? 3 : conditionCount;            
            if (_conditions.Length < showConditionCount)
                return;
            for (int i = 0; i < showConditionCount; i++)
            {
                _conditions[i].text = conditions[0][i];
                Color _showCOlour = ColorUtil.HexToColor(conditions[1][i]);
                _conditions[i].color = _showCOlour;
                // The label's first child image takes the same color as the text.
                _conditions[i].transform.GetChild(0).GetComponent<Image>().color = _showCOlour;
                _conditions[i].gameObject.SetActive(true);
            }
        }

        void ChangePriceTextColor()
        {
            var id = Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID;
            var condition = Singleton<CNBSkinManager>.Instance.CannonConditionDic[id];
            // Red marks a price above the balance; an equal balance stays white, which matches the
            // diamond button's test.
            _coinPrice.color = condition.TypeCoinsNum > Singleton<CNBDataMananger>.Instance.Coin ? Color.red : Color.white;
            _diamondPrice.color = condition.TypeDiamondsNum > Singleton<CNBDataMananger>.Instance.Diamond ? Color.red : Color.white;
        }

    }
}
