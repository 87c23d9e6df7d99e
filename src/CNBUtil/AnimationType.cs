/*
 * The currency an animation is for; its name prefixes the blast object's name.
 */
namespace CNBUtil
{
    public enum AnimationType
    {
        coin,
        diamond
    }
}
