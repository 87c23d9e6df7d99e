namespace BelmeRix
{
    /// <summary>
    /// Tells CNBBorder's top screen edge from its bottom one.
    /// </summary>
    public enum CNBBorderType
    {
        Top,
        Bottom
    }
}
