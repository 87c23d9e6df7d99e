namespace BelmeRix
{
    public static class BelmeRixModeConfig
    {
        /// <summary>
        /// Declaration order fixes the numeric values, starting with Cannon at 0.
        /// </summary>
        public enum BelmeRixModeType
        {
            Cannon,
            Popodino,
            Plane
        }
    }
}
