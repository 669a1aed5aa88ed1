// Stand-in for the engine's analytics service (UnityEngine.Analytics): each custom event is
// recorded in RecordedEvents and logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<(string Name, Dictionary<string, object> Data)> RecordedEvents = new List<(string Name, Dictionary<string, object> Data)>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> data = new Dictionary<string, object>(eventData);
            RecordedEvents.Add((customEventName, data));
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value)) + "}");
        }
    }
}
