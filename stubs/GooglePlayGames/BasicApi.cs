// Stand-in for the Play Games plugin's client configuration (GooglePlayGames.BasicApi) and its logger (GooglePlayGames.OurUtils).
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool enableSavedGames;

            public Builder EnableSavedGames()
            {
                enableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableSavedGames = enableSavedGames };
            }
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static bool DebugLogEnabled { get; set; }

        public static void d(string message) { if (DebugLogEnabled) UnityEngine.Debug.Log("[PlayGames] " + message); }

        public static void w(string message) { UnityEngine.Debug.LogWarning("[PlayGames] " + message); }
    }
}
