// Part of the DOTween replacement: Fast turns the shortest way to the end angles, LocalAxisAdd adds them.
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }
}
