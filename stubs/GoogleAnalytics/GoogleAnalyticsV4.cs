// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4 and its hit builders): each hit is printed as one log line.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public bool sessionStarted { get; private set; }

    public void StartSession()
    {
        sessionStarted = true;
        Debug.Log("Analytics session started");
    }

    public void LogScreen(string title) { Debug.Log("Analytics screen: " + title); }

    public void LogScreen(AppViewHitBuilder builder) { LogScreen(builder.GetScreenName()); }

    public void LogEvent(EventHitBuilder builder)
    {
        string line = "Analytics event: " + builder.GetEventCategory() + " / " + builder.GetEventAction();
        if (builder.GetEventLabel() != null) line += " / " + builder.GetEventLabel();
        if (builder.GetEventValue() != 0) line += " / " + builder.GetEventValue();
        Debug.Log(line);
    }
}

public class AppViewHitBuilder
{
    string screenName = "";

    public AppViewHitBuilder SetScreenName(string screenName)
    {
        this.screenName = screenName;
        return this;
    }

    public string GetScreenName() { return screenName; }
}

public class EventHitBuilder
{
    string category = "", action = "", label;
    long value;

    public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }

    public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }

    public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }

    public EventHitBuilder SetEventValue(long eventValue) { value = eventValue; return this; }

    public string GetEventCategory() { return category; }

    public string GetEventAction() { return action; }

    public string GetEventLabel() { return label; }

    public long GetEventValue() { return value; }
}
