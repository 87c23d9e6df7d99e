// Stand-in for UnityEngine.UI.Extensions: src imports the namespace but uses no type of it; this type only makes it exist.
namespace UnityEngine.UI.Extensions
{
    public static class UIExtensionsStandIn
    {
    }
}
