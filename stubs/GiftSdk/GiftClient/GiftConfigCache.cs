// Stand-in for the Gift client SDK's remote config cache: the config comes from the local Resources "Data/remote_config".
using LitJson;
using UnityEngine;

namespace GiftClient
{
    public class GiftConfigCache
    {
        public static readonly GiftConfigCache Instance = new GiftConfigCache();

        public GiftRemoteConfig RemoteConfig { get; private set; }

        public GiftConfigCache()
        {
            RemoteConfig = JsonMapper.ToObject<GiftRemoteConfig>(Resources.Load<TextAsset>("Data/remote_config").text);
        }
    }
}
