// Stand-in for the GiftNotification SDK: src imports the namespace but uses no type of it; this type only makes it exist.
namespace GiftNotification
{
    public static class GiftNotificationStandIn
    {
    }
}
