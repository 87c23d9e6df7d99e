/*
 * One row of the bottom upgrade bar, bound to a single upgrade type. CreatItem has to run first:
 * it collects the child objects by name, picks the max level for the type, loads that type's
 * colours and sprites, then refreshes. RefreshItemAllUI reads the current value, cost and level
 * from the upgrade manager and player data, and chooses between enabled, disabled and completed
 * looks and between the coin and video views. A click only hands the type and cached price to
 * OnClickUpgrade.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using UnityEngine.UI.Extensions;

namespace CNBView
{
	public class CNBMainBottomUpgradeItem : MonoBehaviour
	{
        Dictionary<string, GameObject> _allObjects;
        private Image upgradeBg;
        private Image typeIcon;
        private Image coinIcon;
        private Text curPropertyValue;
        private Text coinCost;
        private Text title;
        private Button upgradeBtn;
        private GameObject coinView;
        private GameObject videoView;
        private Transform itemContainer;
        [HideInInspector]
        public bool CurItemCanUpgrade;
        private int curPrice;
        private int curPropertyLevel;
        private int curPropertyMaxLevel;
        /// <summary>
        /// One text colour per upgrade type; LoadAsset looks up curType here, so a type missing
        /// from this table throws KeyNotFoundException.
        /// </summary>
        private Dictionary<CNBUpgradeManager.GameUpgradeType,string> TextUIColor = new Dictionary<CNBUpgradeManager.GameUpgradeType, string>()
        {
            { CNBUpgradeManager.GameUpgradeType.fire_speed,"#8e2e00"},
            { CNBUpgradeManager.GameUpgradeType.fire_power,"#0061a9"},
            { CNBUpgradeManager.GameUpgradeType.coins,"#691cab"},
            { CNBUpgradeManager.GameUpgradeType.offline_earnings,"#9e2626"},
        }; 
        private CNBUpgradeManager.GameUpgradeType curType;
        private Color CanUpgradeColor;
        private Color CanUpgradeCostColor;
        private Color DisableStatusColor;
        private Color DisableCostColor;
        private Color DisableTypeIconColor;
        private Sprite CanUpgradeSpr;
        private Sprite DisableSpr;
        private Sprite CanUpgradeCoinSpr;
        private Sprite DisableCoinSpr;
        private GameObject BtnFlashAnimation;
        private GameObject BtnFlashAnimationPre;
        /// <summary>
        /// Receives the type and the price cached by the last refresh; the row itself spends
        /// nothing.
        /// </summary>
        public Action<CNBUpgradeManager.GameUpgradeType, int> OnClickUpgrade;


        private void Init()
        {
            // Init is called from CreatItem, so CreatItem has to come before any refresh; the
            // lookups below need children with exactly these names.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            upgradeBg = _allObjects["UpgradeBg"].GetComponent<Image>();
            upgradeBtn = _allObjects["UpgradeBg"].GetComponent<Button>();
            typeIcon = _allObjects["TypeIcon"].GetComponent<Image>();
            curPropertyValue = _allObjects["CurPropertyValue"].GetComponent<Text>();
            coinCost = _allObjects["CoinCost"].GetComponent<Text>();
            coinIcon = _allObjects["CoinIcon"].GetComponent<Image>();
            title = _allObjects["Title"].GetComponent<Text>();
            coinView = _allObjects["CoinView"];
            videoView = _allObjects["VideoView"];
            itemContainer = _allObjects["ItemContainer"].transform;
            BtnFlashAnimationPre = AssetUtils.GetView("Animation/BtnFlashNoScaleAnimation");

            upgradeBtn.onClick.AddListener(() =>
            {
                // With no subscriber a click does nothing.
                if (OnClickUpgrade != null)
                {
                    OnClickUpgrade(curType, curPrice);
                }
            });
        }


        public void CreatItem(CNBUpgradeManager.GameUpgradeType type, bool isFreeUpgrade)
        {
            Init();
            // The enum name becomes part of the sprite name, e.g. fire_speed loads
            // cnb_bottom_icon_fire_speed.
            typeIcon.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_bottom_icon_" + type);
            curType = type;
            // The max level decides when the row reads Completed; a type outside these four cases
            // leaves it at its previous value, 0 on a new row.
            switch (curType)
            {
                case CNBUpgradeManager.GameUpgradeType.fire_speed:
                    curPropertyMaxLevel = Singleton<CNBUpgradeManager>.Instance.GetSpeedMaxLevel();
					break;
                case CNBUpgradeManager.GameUpgradeType.fire_power:
                    curPropertyMaxLevel = Singleton<CNBUpgradeManager>.Instance.GetPowerMaxLevel();
                    break;
                case CNBUpgradeManager.GameUpgradeType.coins:
                    curPropertyMaxLevel = Singleton<CNBUpgradeManager>.Instance.GetEarnCoinMaxLevel();
                    break;
                case CNBUpgradeManager.GameUpgradeType.offline_earnings:
                    curPropertyMaxLevel = Singleton<CNBUpgradeManager>.Instance.GetOfflineMaxLevel();
                    break;
                default:
                    break;
            }
            // Colours and sprites have to be loaded before the first refresh, which applies them.
            LoadAsset();
            RefreshItemAllUI(isFreeUpgrade);
        }

        public void RefreshItemAllUI(bool isFreeUpgrade)
        {
			// RefreshValue runs first because it sets curPrice and curPropertyLevel, which the
			// affordability check and isCompleted read.
			RefreshValue();
            ChangeUpgradePropertyStatu(isFreeUpgrade);
            // Example: level 10 with a max of 10 counts as completed and disables the row even
            // when CurItemCanUpgrade is true.
            bool isCompleted = (curPropertyLevel >= curPropertyMaxLevel);
            if (!CurItemCanUpgrade || isCompleted)
            {
                // The disabled look keeps the type icon white, and switching to the coin view also
                // destroys any flash effect.
                SetItemColor(DisableSpr, DisableCoinSpr, DisableStatusColor, DisableCostColor,Color.white, false);
                ChangeVideoOrCoinStatu(false);
                upgradeBtn.interactable = false;
                if (isCompleted)
                {
                    // The cost text is centred horizontally and widened to 200 units, and the coin
                    // icon is hidden; no other method here undoes these changes.
                    coinCost.text = "Completed";
                    RectTransform item_rect = coinCost.rectTransform;
                    item_rect.anchorMin = new Vector2(0.5f, item_rect.anchorMin.y);
                    item_rect.anchorMax = new Vector2(0.5f, item_rect.anchorMax.y);
                    item_rect.sizeDelta = new Vector2(200, item_rect.sizeDelta.y);
                    coinIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                // The button stays clickable here even when coins fall short; only the look set by
                // ChangeUpgradePropertyStatu shows that.
                upgradeBtn.interactable = true;
                ChangeUpgradePropertyStatu(isFreeUpgrade);
                ChangeVideoOrCoinStatu(isFreeUpgrade);
            }
        }

        private void LoadAsset()
        {
            // The hex colours are parsed by ColorUtil; the type icon tint set here is replaced
            // when SetItemColor runs during the refresh.
            CanUpgradeColor = ColorUtil.HexToColor(TextUIColor[curType]);
            CanUpgradeCostColor = Color.white;
            typeIcon.color = CanUpgradeColor;
            DisableStatusColor = ColorUtil.HexToColor("#7c7c7c");
            DisableCostColor = ColorUtil.HexToColor("#aeaeae");
            DisableTypeIconColor = ColorUtil.HexToColor("#7e7e7e");
            CanUpgradeSpr = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_bottom_btn_" + curType);
            // The enabled and disabled backgrounds share a base name, e.g. cnb_bottom_btn_coins
            // and cnb_bottom_btn_coins_disable.
            DisableSpr = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_bottom_btn_" + curType + "_disable");
            CanUpgradeCoinSpr = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "coins_main_icon");
            DisableCoinSpr = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "coins_main_icon_disable");

        }

        private void RefreshValue()
        {
            switch (curType)
            {
                case CNBUpgradeManager.GameUpgradeType.fire_speed:
                    RefreshValueFunction((Singleton<CNBUpgradeManager>.Instance.CurSpeedProperty() + " BPS"), "FIRE SPEED", Singleton<CNBUpgradeManager>.Instance.CurSpeedCost(), MonoSingleton<BelmeRixData>.Instance.CurSpeedLevel);
					break;
                case CNBUpgradeManager.GameUpgradeType.fire_power:
                    // Fractional values are shown as rounded percentages, e.g. 0.123 becomes 12.3,
                    // rounds to 12 and shows as "12 %"; fire speed is shown unscaled with " BPS".
                    RefreshValueFunction((Mathf.Round(Singleton<CNBUpgradeManager>.Instance.CurPowerProperty()*100) + " %"), "FIRE POWER", Singleton<CNBUpgradeManager>.Instance.CurPowerCost(), MonoSingleton<BelmeRixData>.Instance.CurPowerLevel);
                    break;
                case CNBUpgradeManager.GameUpgradeType.coins:
                    RefreshValueFunction((Mathf.Round(Singleton<CNBUpgradeManager>.Instance.CurCoinProperty()*100) + " %"), "COINS", Singleton<CNBUpgradeManager>.Instance.CurCoinCost(), MonoSingleton<BelmeRixData>.Instance.CurCoinLevel);
                    break;
                case CNBUpgradeManager.GameUpgradeType.offline_earnings:
                    RefreshValueFunction((Mathf.Round(Singleton<CNBUpgradeManager>.Instance.CurOfflineProperty()*100) + " %"), "OFFLINE", Singleton<CNBUpgradeManager>.Instance.CurOfflineCost(), MonoSingleton<BelmeRixData>.Instance.CurOfflineLevel);
                    break;
                default:
                    break;
            }
            // The price text is written after the switch, so a type outside the cases keeps
            // showing the previous curPrice.
            coinCost.text = Singleton<CNBDataMananger>.Instance.NumberFormat(curPrice, false);

        }

        private void RefreshValueFunction(string curPropertyValueStr, string titleStr, int curPriceCount, int curProertyLevel)
        {
            curPropertyValue.text = curPropertyValueStr;
            title.text = titleStr;
            curPrice = curPriceCount;
            curPropertyLevel = curProertyLevel;
        }

        private void ChangeVideoOrCoinStatu(bool isFreeUpgrade)
        {
            videoView.SetActive(isFreeUpgrade);
            coinView.SetActive(!isFreeUpgrade);
            // The flash effect is created once under itemContainer and kept while the free state
            // lasts; a refresh that stays free does not add a second copy.
            if (isFreeUpgrade && BtnFlashAnimation == null)
            {
                BtnFlashAnimation = Instantiate(BtnFlashAnimationPre, itemContainer);
            }
            else if (!isFreeUpgrade && BtnFlashAnimation != null)
            {
                // Unity's overloaded null comparison makes the field read as null once the object
                // is gone, so a later free state creates a fresh copy.
                Destroy(BtnFlashAnimation);
            }
        }

        private void ChangeUpgradePropertyStatu(bool isFreeUpgrade)
        {
            // Example: 500 coins against a price of 800 gives the disabled look unless the upgrade
            // is free; a free upgrade ignores coins.
            if (Singleton<CNBDataMananger>.Instance.Coin >= curPrice || isFreeUpgrade)
            {
                SetItemColor(CanUpgradeSpr, CanUpgradeCoinSpr, CanUpgradeColor, CanUpgradeCostColor, Color.white, true);
            }
            else
            {
                SetItemColor(DisableSpr, DisableCoinSpr, DisableStatusColor, DisableCostColor, DisableTypeIconColor, false);
            }
        }

        /// <summary>
        /// Only the visuals change here; the button's interactable flag is set by RefreshItemAllUI.
        /// </summary>
        private void SetItemColor(Sprite upgradeBgImg, Sprite coinImg, Color valueColor, Color costColor, Color typeIconColor, bool upgradeBtnStatu)
        {
            upgradeBg.sprite = upgradeBgImg;
            coinIcon.sprite = coinImg;
            typeIcon.color = typeIconColor;
            curPropertyValue.color = valueColor;
            coinCost.color = costColor;
		}
    }
}
