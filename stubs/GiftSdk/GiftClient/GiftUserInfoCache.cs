// Stand-in for the Gift client SDK's user info cache: the user comes from the local Resources "Data/user_info".
using LitJson;
using UnityEngine;

namespace GiftClient
{
    public class GiftUserInfoCache
    {
        public static readonly GiftUserInfoCache Instance = new GiftUserInfoCache();

        public UserInfo CurrentUser { get; private set; }

        private GiftUserInfoCache()
        {
            CurrentUser = JsonMapper.ToObject<UserInfo>(Resources.Load<TextAsset>("Data/user_info").text);
        }

        public class UserInfo
        {
            public string custom_group;
        }
    }
}
