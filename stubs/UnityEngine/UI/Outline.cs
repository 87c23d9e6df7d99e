// Part of the stand-in for the Unity engine: a UI outline effect, a shadow on every side.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
