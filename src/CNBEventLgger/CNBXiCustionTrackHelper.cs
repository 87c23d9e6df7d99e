/*
 * Records level start, end and fail events by writing one Unity log line per call. Each line holds
 * the event name, the type tag, the current game level from BelmeRixData and, when a model is
 * given, its JSON form built by LitJson.
 */
using CNBData;
using LitJson;
using UnityEngine;

namespace CNBEventLgger
{
    //关卡开始、结束、失败埋点
    public class CNBXiCustionTrackHelper : Singleton<CNBXiCustionTrackHelper>
    {
        public void TrackStartLevel(BelmeRixType type)
        {
            // No model is passed for a start, so its log line has no data part.
            Track("start_level", type, null);
        }

        public void TrackEndLevel(BelmeRixType type, CNBGainCollectionModel model)
        {
            Track("end_level", type, model);
        }

        public void TrackFailLevel(BelmeRixType type, CNBGainCollectionModel model)
        {
            Track("fail_level", type, model);
        }

        private void Track(string eventName, BelmeRixType type, CNBGainCollectionModel model)
        {
            // GameLevel is read at log time, so an end event logged after the level is raised
            // shows the new level.
            Debug.Log("[CNBXiCustionTrackHelper] " + eventName + " : type -> " + type + "; level -> " +
                      BelmeRixData.Instance.GameLevel + (model != null ? "; data -> " + JsonMapper.ToJson(model) : string.Empty));
        }
    }
}
