/*
 * Level gain figures as strings, serialized to JSON when a level ends or fails.
 */
namespace CNBEventLgger
{
    //关卡收集埋点数据
    public class CNBGainCollectionModel
    {
        public string in_game_coins;
        public string in_game_diamonds;
        public string after_game_coins;
        public string after_game_diamonds;
        public string progress;
    }
}
