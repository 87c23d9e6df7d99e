// Part of the DOTween replacement: a tween or sequence callback.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
