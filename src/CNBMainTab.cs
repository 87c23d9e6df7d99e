/*
 * Drives the red-dot markers on the main tab bar and lets a notification switch to the store tab.
 * Awake sets the starting state of the plane and quest markers, then subscribes to page, coin and
 * diamond changes, and OnDestroy removes the same subscriptions. The plane marker is recomputed
 * only while the upgrade page (index 3) is not showing, and moving to the upgrade or daily-quest
 * page hides that page's marker.
 */
using CNBData;
using CNBView;
using GiftNotification;
using UnityEngine;
using UnityEngine.UI;

public class CNBMainTab : MonoBehaviour
{

    private ToggleGroup toggleGroup;

    [SerializeField]
    private GameObject _planePoint;

    [SerializeField]
    private GameObject _questPoint;

    private const int _upgradePlaneViewIndex = 3;

    private const int _dailyQuestsViewIndex = 1;

    private void Awake()
    {
        toggleGroup = GetComponent<ToggleGroup>();
        NotificationCenter.DefaultCenter.AddObserver(this, "OnShowStore");
        // OnDiamondChange clears the plane marker and then runs the coin check itself, so together
        // they rebuild the marker from scratch; the coin check on its own can only turn it on.
        OnDiamondChange();
        OnCoinChange();
        _questPoint.SetActive(MonoSingleton<CNBDailyFunctionDataManager>.Instance.HasCompleteTask());
        MonoSingleton<CNBPageView>.Instance.OnPageChanged += OnHomePageChange;
        Singleton<CNBDataMananger>.Instance.OnCoinChange += OnCoinChange;
        Singleton<CNBDataMananger>.Instance.OnDiamondChange += OnDiamondChange;
    }

    private void OnDestroy()
    {
        NotificationCenter.DefaultCenter.RemoveObserver(this, "OnShowStore");
        MonoSingleton<CNBPageView>.Instance.OnPageChanged -= OnHomePageChange;

        Singleton<CNBDataMananger>.Instance.OnCoinChange -= OnCoinChange;
        Singleton<CNBDataMananger>.Instance.OnDiamondChange -= OnDiamondChange;
    }

    public void OnShowStore(NotificationCenter.Notification notification)
    {
        // The store tab is found by position, as the fifth child under the ToggleGroup; turning it
        // on fires that toggle's onValueChanged listeners.
        Toggle t = toggleGroup.transform.GetChild(4).GetComponent<Toggle>();
        t.isOn = true;
    }

    private void OnHomePageChange(int changeToIndex)
    {
        if (changeToIndex == _upgradePlaneViewIndex)
        {
            _planePoint.SetActive(false);
        }
        if (changeToIndex == _dailyQuestsViewIndex)
        {
            _questPoint.SetActive(false);
        }
    }

    private void OnCoinChange()
    {
        // While the upgrade page is open the marker is left as it is, since OnHomePageChange has
        // already hidden it.
        if (MonoSingleton<CNBPageView>.Instance.currentPageIndex != _upgradePlaneViewIndex)
        {
            // Turns the marker on at the first locked cannon that can be bought with coins, or
            // when an upgrade is available; this method never turns it off.
            foreach (var item in Singleton<CNBSkinManager>.Instance.GetCannonLockID())
            {
                if (Singleton<CNBSkinManager>.Instance.CanGetPlaneWithCoin(item))
                {
                    _planePoint.SetActive(true);
                    return;
                } 
            }

            if(Singleton<CNBUpgradeManager>.Instance.CanUpgrade())
            {
                _planePoint.SetActive(true);
            }
        }
    }

    private void OnDiamondChange()
    {
        if (MonoSingleton<CNBPageView>.Instance.currentPageIndex != _upgradePlaneViewIndex)
        {
            foreach (var item in Singleton<CNBSkinManager>.Instance.GetCannonLockID())
            {
                // Example: a locked cannon needing 50 diamonds, with 60 owned, lights the marker
                // and ends the search.
                if (Singleton<CNBSkinManager>.Instance.CannonConditionDic[item].TypeDiamondsNum <= Singleton<CNBDataMananger>.Instance.Diamond)
                {
                    _planePoint.SetActive(true);
                    return;
                }
            }
            // No locked cannon is affordable with diamonds, so the marker is cleared and the coin
            // check decides the final state.
            _planePoint.SetActive(false);
            OnCoinChange();
        }
    }
}
