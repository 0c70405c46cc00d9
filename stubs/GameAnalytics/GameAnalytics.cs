// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics.Initialize). Nothing is sent anywhere:
// each call is written with Debug.Log and kept in `events` for tests to read.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // Every event, in order, by name ("initialize").
        public static List<string> events = new List<string>();

        public static void Initialize()
        {
            events.Add("initialize");
            Debug.Log("GameAnalytics event initialize");
        }
    }
}
