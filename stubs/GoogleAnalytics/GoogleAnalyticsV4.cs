// Stand-in for the Google Analytics plugin: GoogleAnalyticsV4 (the scene's tracker, reachable
// through `instance` once awake) records each logged event hit in LoggedEvents and logs it.
using System.Collections.Generic;
using UnityEngine;

public class EventHitBuilder
{
    public string Category { get; private set; }
    public string Action { get; private set; }
    public string Label { get; private set; }
    public long Value { get; private set; }

    public EventHitBuilder SetEventCategory(string category) { Category = category; return this; }
    public EventHitBuilder SetEventAction(string action) { Action = action; return this; }
    public EventHitBuilder SetEventLabel(string label) { Label = label; return this; }
    public EventHitBuilder SetEventValue(long value) { Value = value; return this; }

    public override string ToString()
    {
        return Category + " / " + Action + " / " + Label + " / " + Value;
    }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;
    public static readonly List<EventHitBuilder> LoggedEvents = new List<EventHitBuilder>();

    private void Awake()
    {
        instance = this;
    }

    public void LogEvent(EventHitBuilder builder)
    {
        LoggedEvents.Add(builder);
        Debug.Log("GoogleAnalytics: event " + builder);
    }
}
