/*
 * Enumerates five animation kinds: Left, Right, Top, Bottom and Middle.
 */
namespace CNBAnimation
{
    public enum CNBAnimType
    {
        Left,
        Right,
        Top,
        Bottom,
        Middle
    }
}
