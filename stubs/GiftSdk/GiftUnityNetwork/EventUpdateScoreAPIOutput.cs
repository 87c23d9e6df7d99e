// Stand-in for the Gift game server's answer to a score upload (callers read none of its members).
namespace GiftUnityNetwork
{
    public class EventUpdateScoreAPIOutput
    {
    }
}
