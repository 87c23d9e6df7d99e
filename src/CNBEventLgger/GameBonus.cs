/*
 * Wraps a FlowType enum naming two flows, LevelUpPage and OfflineMoney.
 */
namespace CNBEventLgger
{
    public class GameBonus
    {
        public enum FlowType
        {
            LevelUpPage,
            OfflineMoney,
        }
    }
}
