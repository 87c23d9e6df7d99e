using CNBEventLgger;
using UnityEngine;

public class EventLogger : Singleton<EventLogger>
{
    public void LogEvent(string eventName, string key, string value, object extra = null)
    {
        Log("LogEvent", eventName + ", " + key + ", " + value + (extra != null ? ", " + extra : string.Empty));
    }

    public void calEvent(string eventName, string key, string value, int count, object extra = null)
    {
        Log("calEvent", eventName + ", " + key + ", " + value + ", " + count + (extra != null ? ", " + extra : string.Empty));
    }

    public void LogVideoStatus(string place, bool isReady)
    {
        Log("LogVideoStatus", place + ", " + isReady);
    }

    public void OnStartGameLevel(string level)
    {
        Log("OnStartGameLevel", level);
    }

    public void OnFinishGameLevel(string level)
    {
        Log("OnFinishGameLevel", level);
    }

    public void OnFailGameLevel(string level)
    {
        Log("OnFailGameLevel", level);
    }

    public void SetUserLevel(int level)
    {
        Log("SetUserLevel", level.ToString());
    }

    public void OnGameBonus(int amount, GameBonus.FlowType flowType)
    {
        Log("OnGameBonus", amount + ", " + flowType);
    }

    public void OnGameBonus(int amount, int flowType, int bonusType)
    {
        Log("OnGameBonus", amount + ", " + flowType + ", " + bonusType);
    }

    public void OnGameBuy(string item, int count, int price)
    {
        Log("OnGameBuy", item + ", " + count + ", " + price);
    }

    public void OnGameUse(string item, int count, double price)
    {
        Log("OnGameUse", item + ", " + count + ", " + price);
    }

    private void Log(string method, string text)
    {
        Debug.Log("[EventLogger] " + method + ": " + text);
    }
}
