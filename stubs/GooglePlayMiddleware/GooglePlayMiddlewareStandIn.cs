// Stand-in for GooglePlayMiddleware: src imports it and .Network.Model but uses no type; this type makes both namespaces exist.
namespace GooglePlayMiddleware.Network.Model
{
    public static class GooglePlayMiddlewareStandIn
    {
    }
}
