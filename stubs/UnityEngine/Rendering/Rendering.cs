// Part of the stand-in for the Unity engine: the UnityEngine.Rendering namespace, which a script imports without using a member of it.
namespace UnityEngine.Rendering
{
    internal static class NamespaceMarker
    {
    }
}
