// Part of the DOTween replacement: reads the value a tween animates.
namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
}
