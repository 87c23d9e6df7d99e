/*
 * Shows a map-skin foreground overlay in Popodino and Cannon modes, reloading it on each map skin
 * change notification, and hides itself in Plane mode.
 */
using CNBView;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeRix
{
    public class CNBFrontContent : MonoBehaviour
    {
        private void Start()
        {
            // Other modes neither show the overlay nor subscribe to changes.
            switch (MonoSingleton<BelmeRixController>.Instance.CurGameMode)
            {
                case BelmeRixModeConfig.BelmeRixModeType.Popodino:
                case BelmeRixModeConfig.BelmeRixModeType.Cannon:
                    OnMapSkinChange();
                    NotificationCenter.DefaultCenter.AddObserver(this, BelmeRixNotificationConst.OnMapSkinChange);
                    break;
                case BelmeRixModeConfig.BelmeRixModeType.Plane:
                    this.gameObject.SetActive(false);
                    break;
            }
        }

        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, BelmeRixNotificationConst.OnMapSkinChange);
        }

        public void OnMapSkinChange()
        {
            string mapSkinName = CNBSkinManager.Instance.MapConditionDic[CNBData.CNBDataMananger.Instance.CurrentMapSkinID].Name;
            // Loads "GameBG/<map name>_frontContent"; for maps without such a sprite, the Image is
            // disabled rather than shown empty.
            Sprite frontContent = AssetUtils.GetSprite("GameBG/" + mapSkinName + "_frontContent");
            if (frontContent)
            {
                GetComponent<Image>().enabled = true;
                GetComponent<Image>().sprite = frontContent;
                // Native size lets each skin's overlay keep its own pixel dimensions.
                GetComponent<Image>().SetNativeSize();
            }
            else
            {
                GetComponent<Image>().enabled = false; 
            }
        }

    }
}
