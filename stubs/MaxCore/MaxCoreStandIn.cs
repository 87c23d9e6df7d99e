// Stand-in for the MaxCore SDK: src imports the namespace but uses no type of it; this type only makes it exist.
namespace MaxCore
{
    public static class MaxCoreStandIn
    {
    }
}
