// Part of the DOTween replacement: the easing curves the game uses (OutQuad is the default of tweeners).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InOutQuad,
        InCubic,
        InQuart,
        InQuint,
        InExpo,
        InBack
    }
}
