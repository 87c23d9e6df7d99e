namespace BelmeRix
{
    /// <summary>
    /// Tags each kind of game object; CNBBorder sets Border in Awake.
    /// </summary>
    public enum BelmeRixObjectType
    {
        Border,
        Brick,
        Bullet,
        Collection,
        GunCarriage
    }
}
