// Stand-in for the Taptic plugin (a device): this machine has no haptic motor, so Impact does nothing.
namespace TapticPlugin
{
    public static class TapticManager
    {
        public static void Impact(ImpactFeedback feedback)
        {
        }
    }
}
