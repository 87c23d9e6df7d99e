/*
 * Drives the running game through GameRun to check the store. The first test opens the store tab
 * and checks the order and fields of the items in the screen text. It then clicks a coin pack
 * without IapManager.Instance.PaidByTest and a diamond pack with it set, and checks which balance
 * changes. The second test moves the saved first-enter time back three days and restarts. It then
 * checks which sku each store type lists first as SetNextStoreUIParam is fed prices.
 */
using CNBData;
using GiftCore.Iap;
using UnityEngine;
using Xunit;
using Store = CNBData.CNBIapStoreManager;

public class StoreTests
{
    /// <summary>
    /// Returns the sku at index 0 of the order the store reports for a type, so it throws if that
    /// order is empty.
    /// </summary>
    private static string First(Store.StoreType type)
    {
        return Store.Instance.GetStoreItemOrder(type)[0].sku;
    }

    [Fact]
    public void TheStorePageListsThePacksInOrderAndOnlyAPaidOneAddsItsAmount()
    {
        using (GameRun game = new GameRun())
        {
            game.Home();
            game.Click("StoreTab");
            game.Seconds(0.5f);
            string screen = game.Screen();
            // Order is judged by text position: a smaller IndexOf means the sku appears earlier in
            // the screen dump.
            Assert.True(screen.IndexOf("cnb_diamonds_60_0.99") < screen.IndexOf("cnb_diamonds_330_4.99"));
            Assert.Contains("cnb_coins_1000_0.99 <cnb_store_item_bg> [Button]", screen);
            Assert.Contains("Amount \"1000\"", screen);
            Assert.Contains("Price \"0.99\"", screen);
            game.Click("cnb_coins_1000_0.99");
            game.Seconds(0.5f);
            // No payment flag is set yet, so this click must leave coins at 200 and diamonds at 0.
            Assert.Equal(200, CNBDataMananger.Instance.Coin);
            Assert.Equal(0, CNBDataMananger.Instance.Diamond);

            // Once PaidByTest is on, the 60 diamond pack is credited and coins stay unchanged.
            IapManager.Instance.PaidByTest = true;
            game.Click("cnb_diamonds_60_0.99");
            game.Seconds(0.5f);
            Assert.Equal(60, CNBDataMananger.Instance.Diamond);
            Assert.Equal(200, CNBDataMananger.Instance.Coin);
            // After this single paid 0.99 purchase, the store's UI param index must read 2.
            Assert.Equal(2, Store.Instance.StoreUIParamIndex);
        }
    }

    [Fact]
    public void TheStoreOrderMovesUpAfterDayThreeAndWithWhatIsBought()
    {
        using (GameRun game = new GameRun())
        {
            game.Seconds(0.1f);
            Assert.Equal("cnb_coins_1000_0.99", First(Store.StoreType.Coin));
            long first = long.Parse(PlayerPrefs.GetString("first_enter_time"));
            // 3 × 86400 = 259200 seconds moves the stored first-enter time back three days, so
            // after the restart the run counts as past day three.
            PlayerPrefs.SetString("first_enter_time", (first - 3 * 86400).ToString());
            PlayerPrefs.Save();
            game.Restart();
            game.Seconds(0.1f);
            Assert.Equal("cnb_diamonds_330_4.99", First(Store.StoreType.Diamond));
            // A 19.99 price moves the first diamond item from the 330 pack to the 700 pack.
            Store.Instance.SetNextStoreUIParam(19.99);
            Assert.Equal("cnb_diamonds_700_9.99", First(Store.StoreType.Diamond));
            // From here a price at or above the fourth item's moves one order up, a lower one does not.
            Store.Instance.SetNextStoreUIParam(49.99);
            Assert.Equal(3, Store.Instance.StoreUIParamIndex);
            // Two calls at 99.99 take the index only from 3 to 4, not to 5.
            Store.Instance.SetNextStoreUIParam(99.99);
            Store.Instance.SetNextStoreUIParam(99.99);
            Assert.Equal(4, Store.Instance.StoreUIParamIndex);
        }
    }
}
