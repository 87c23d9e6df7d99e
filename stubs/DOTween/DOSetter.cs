// Part of the DOTween replacement: writes the value a tween animates.
namespace DG.Tweening
{
    public delegate void DOSetter<in T>(T value);
}
