// Stand-in for the GameAnalytics SDK: each design event is recorded in RecordedEvents and logged.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<(string EventName, float Value)> RecordedEvents = new List<(string EventName, float Value)>();

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            RecordedEvents.Add((eventName, eventValue));
            Debug.Log("GameAnalytics: design event " + eventName + " = " + eventValue);
        }
    }
}
