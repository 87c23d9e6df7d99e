/*
 * Maps resource file names into the current user's group folder; for example, "a.png" becomes
 * "group_1/a.png" when the user has no custom group.
 */
using UnityEngine;

namespace BelmeRix
{
    public class CNBDivideGroupManager : Singleton<CNBDivideGroupManager>
    {
        public string CurGroup
        {
            get
            {
                return GiftClient.GiftUserInfoCache.Instance.CurrentUser.custom_group ?? "group_1";
            }
        }

        public string AdjustResourcePath(string fileName)
        {
            return CurGroup + "/" + fileName;
        }
    }
}
