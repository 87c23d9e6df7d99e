// Stand-in for the Gift game server client: the server is this machine, keeping its data in the persistent data folder.
using System;
using System.IO;
using LitJson;
using UnityEngine;

namespace GiftUnityNetwork
{
    public static class Client
    {
        /// <summary>Set by tests, like GIFT_SERVER_UNREACHABLE=1: every call then answers onError.</summary>
        public static bool Unreachable;

        static Client()
        {
            EngineHost.Resetting += () => Unreachable = false;
        }

        private static string ServerFile
        {
            get { return Path.Combine(Application.persistentDataPath, "gift_server.json"); }
        }

        public static void LoadUserData<T>(Action<T> onSuccess, Action<NetworkError> onError) where T : new()
        {
            Answer(onError, () =>
            {
                JsonData server = ReadServer();
                onSuccess(server.ContainsKey("user") ? JsonMapper.ToObject<T>(server["user"].ToJson()) : new T());
            });
        }

        public static void UploadUserData<T>(object userData, Action<T> onSuccess, Action<NetworkError> onError, bool force) where T : new()
        {
            Answer(onError, () =>
            {
                JsonData server = ReadServer();
                server["user"] = JsonMapper.ToObject(JsonMapper.ToJson(userData));
                WriteServer(server);
                onSuccess(new T());
            });
        }

        public static void UpdateScore(int score, Action<EventUpdateScoreAPIOutput> onSuccess, Action<NetworkError> onError)
        {
            Answer(onError, () =>
            {
                JsonData server = ReadServer();
                if (!server.ContainsKey("best_score") || (int)server["best_score"] < score)
                {
                    server["best_score"] = score;
                    WriteServer(server);
                }
                onSuccess(new EventUpdateScoreAPIOutput());
            });
        }

        private static void Answer(Action<NetworkError> onError, Action serve)
        {
            if (Unreachable || Environment.GetEnvironmentVariable("GIFT_SERVER_UNREACHABLE") == "1")
            {
                GiftSdkAnswers.Later(() => onError(new NetworkError()));
            }
            else
            {
                GiftSdkAnswers.Later(serve);
            }
        }

        private static JsonData ReadServer()
        {
            if (!File.Exists(ServerFile))
            {
                return JsonMapper.ToObject("{}");
            }
            return JsonMapper.ToObject(File.ReadAllText(ServerFile));
        }

        private static void WriteServer(JsonData server)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(ServerFile, server.ToJson());
        }
    }
}
