// Stand-in for the Gift game server's answer to a user-data call (callers read none of its members).
namespace GiftUnityNetwork
{
    public class LoadUserDataAPIOutput
    {
    }
}
