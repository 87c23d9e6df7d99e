namespace BelmeRix
{
    /// <summary>
    /// A screen edge that bullets, bricks and pickups collide with; BorderType tells the edges apart.
    /// </summary>
    public class CNBBorder : BelmeRixBaseObject
    {
        public CNBBorderType BorderType;

        private void Awake()
        {
            GameObjectType = BelmeRixObjectType.Border;
        }
    }
}
