using CNBData;
using UnityEngine;
using Xunit;
using Store = CNBData.CNBIapStoreManager;

public class StoreTests
{
    private static string First(Store.StoreType type)
    {
        return Store.Instance.GetStoreItemOrder(type)[0].sku;
    }

    [Fact]
    public void TheStoreOrderMovesUpAfterDayThreeAndWithWhatIsBought()
    {
        using (GameRun game = new GameRun())
        {
            game.Seconds(0.1f);
            Assert.Equal("cnb_coins_1000_0.99", First(Store.StoreType.Coin));
            long first = long.Parse(PlayerPrefs.GetString("first_enter_time"));
            PlayerPrefs.SetString("first_enter_time", (first - 3 * 86400).ToString());
            PlayerPrefs.Save();
            game.Restart();
            game.Seconds(0.1f);
            Assert.Equal("cnb_diamonds_330_4.99", First(Store.StoreType.Diamond));
            Store.Instance.SetNextStoreUIParam(19.99);
            Assert.Equal("cnb_diamonds_700_9.99", First(Store.StoreType.Diamond));
            // From here a price at or above the fourth item's moves one order up, a lower one does not.
            Store.Instance.SetNextStoreUIParam(49.99);
            Assert.Equal(3, Store.Instance.StoreUIParamIndex);
            Store.Instance.SetNextStoreUIParam(99.99);
            Store.Instance.SetNextStoreUIParam(99.99);
            Assert.Equal(4, Store.Instance.StoreUIParamIndex);
        }
    }
}
