// Stand-in for the Xbox One DataPlatform plugin: there is no Xbox Live service here; leaderboard requests are
// recorded and fail.
using System.Collections.Generic;
using UnityPluginLog;

namespace DataPlatform
{
    public static class DataPlatformPlugin
    {
        // Nothing to start without the service.
        public static void InitializePlugin(int flags)
        {
        }
    }

    public static class LeaderboardManager
    {
        public sealed class Request
        {
            public readonly int UserId;
            public readonly string ServiceConfigId;
            public readonly string LeaderboardName;

            internal Request(int userId, string serviceConfigId, string leaderboardName)
            {
                UserId = userId;
                ServiceConfigId = serviceConfigId;
                LeaderboardName = leaderboardName;
            }
        }

        static readonly List<Request> requests = new List<Request>();

        public static IReadOnlyList<Request> Requests
        {
            get { return requests; }
        }

        public static void Create()
        {
        }

        // Records the request and logs its failure on the plugin log; the callback is never called.
        public static object GetLeaderboardAsync(int userId, string serviceConfigId, string leaderboardName, object callback)
        {
            requests.Add(new Request(userId, serviceConfigId, leaderboardName));
            PluginLogManager.Write(LogChannels.ERROR, "DataPlatform: no leaderboard service; '" + leaderboardName + "' was not requested");
            return null;
        }
    }
}
