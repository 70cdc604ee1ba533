/*
 * Exposes a GoogleAnalyticsV4 component through the static THIS, which is set in Awake, ahead of
 * any Start call. Start opens the session and logs the initial screen, and the other methods build
 * a hit and send it.
 */
using UnityEngine;

public class GoogleAnalyticsManager : MonoBehaviour
{
    public static GoogleAnalyticsManager THIS;

    public GoogleAnalyticsV4 googleAnalytics;

    private void Awake()
    {
        THIS = this;
    }

    // Use this for initialization
    void Start()
    {
        googleAnalytics.StartSession();
        googleAnalytics.LogScreen("World Map");
    }

    public void LogScreen(string screenName)
    {
        googleAnalytics.LogScreen(new AppViewHitBuilder()
            .SetScreenName(screenName));
    }

    public void LogEventMiniParameter(string eventName, string action)
    {
        // eventName fills the event category.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory(eventName)
            .SetEventAction(action));
    }

    public void LogEventMoreParameter(string eventName, string action, string nameLabel, long value)
    {
        // Adds a label and a numeric value to the category and action pair.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory(eventName)
            .SetEventAction(action)
            .SetEventLabel(nameLabel)
            .SetEventValue(value));
    }
}
