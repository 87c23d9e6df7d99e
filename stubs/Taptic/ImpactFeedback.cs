// Stand-in for the Taptic plugin (a device): the strength of a haptic tap.
namespace TapticPlugin
{
    public enum ImpactFeedback
    {
        Light
    }
}
