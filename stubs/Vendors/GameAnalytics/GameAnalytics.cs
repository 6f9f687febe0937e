// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): prints each design event; no command center values arrive.
using System;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static event Action OnCommandCenterUpdatedEvent;

        public static void Initialize()
        {
        }

        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine("GameAnalytics: design event " + eventName);
        }

        public static string GetCommandCenterValueAsString(string key, string defaultValue)
        {
            return defaultValue;
        }
    }
}
