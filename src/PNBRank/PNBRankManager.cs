using System;
using CNBData;
using GiftUnityNetwork;

namespace PNBRank
{
    //排行榜: 分数提交到游戏服务器,记住已提交的最高分
    public class PNBRankManager : MonoSingleton<PNBRankManager>
    {
        private const string UNITY_CNB_RANK_SCORE = "UNITY_CNB_RANK_SCORE";

        public int curRankScore
        {
            get { return CNBPrefsHelper.Instance.GetValue(UNITY_CNB_RANK_SCORE, 0); }
            private set
            {
                CNBPrefsHelper.Instance.SaveValue(UNITY_CNB_RANK_SCORE, value);
                CNBPrefsHelper.Instance.SaveToDisk();
            }
        }

        public void UpdateUserScore(int score, Action<EventUpdateScoreAPIOutput> onSuccess, Action<NetworkError> onFail)
        {
            Client.UpdateScore(score, output =>
            {
                curRankScore = score;
                onSuccess(output);
            }, onFail);
        }
    }
}
