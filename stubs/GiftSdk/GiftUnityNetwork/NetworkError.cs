// Stand-in for the Gift game server client's error: the server could not be reached.
namespace GiftUnityNetwork
{
    public class NetworkError
    {
    }
}
