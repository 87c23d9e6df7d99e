// Stand-in for the Fyber SDK: src imports the namespace but uses no type of it; this type only makes it exist.
namespace FyberPlugin
{
    public static class FyberPluginStandIn
    {
    }
}
