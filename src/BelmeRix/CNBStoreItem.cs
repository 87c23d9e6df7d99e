namespace BelmeRix
{
    public class CNBStoreItem
    {
        /// <summary>
        /// Nested enum, so it is referred to as CNBStoreItem.SkinType.
        /// </summary>
        public enum SkinType
        {
            Bullet,
            Map
        }
    }
}
