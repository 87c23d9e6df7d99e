// Part of the stand-in for the Unity engine: the handheld device; there is no device here, so nothing vibrates.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }
}
