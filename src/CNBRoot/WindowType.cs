/*
 * The pop-ups CNBMainViewWindowQueue can open, one case for each.
 */
namespace CNBRoot
{
    public enum WindowType
    {
        DailyReward,
        OfflineBonus,
        UpgradeGuide
    }
}
