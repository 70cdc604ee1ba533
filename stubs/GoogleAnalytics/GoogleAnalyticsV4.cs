// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4 and its hit builders): each hit is printed as one log line.
using UnityEngine;

/// <summary>
/// Every call here only writes a line to the Unity log, while the plugin sends sessions, screens
/// and events to Google Analytics.
/// </summary>
public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession() { Debug.Log("Analytics: session started"); }

    public void LogScreen(string title) { Debug.Log("Analytics screen: " + title); }

    public void LogScreen(AppViewHitBuilder builder) { LogScreen(builder.screenName); }

    public void LogEvent(EventHitBuilder builder) { Debug.Log("Analytics event: " + builder.text); }
}

public class AppViewHitBuilder
{
    internal string screenName;

    public AppViewHitBuilder SetScreenName(string screenName)
    {
        this.screenName = screenName;
        return this;
    }
}

public class EventHitBuilder
{
    internal string text = "";

    EventHitBuilder Add(object part)
    {
        text += (text.Length > 0 ? " / " : "") + part;
        return this;
    }

    public EventHitBuilder SetEventCategory(string eventCategory) { return Add(eventCategory); }

    public EventHitBuilder SetEventAction(string eventAction) { return Add(eventAction); }

    public EventHitBuilder SetEventLabel(string eventLabel) { return Add(eventLabel); }

    public EventHitBuilder SetEventValue(long eventValue) { return Add(eventValue); }
}
