// Stand-in of the analytics service: SendEvent writes each event (a name or an event object) to the log.
using UnityEngine;

public class AnalyticsManager
{
    public static AnalyticsManager Instance { get; } = new AnalyticsManager();

    public void SendEvent(object analyticsEvent)
    {
        var text = analyticsEvent as string ?? analyticsEvent.GetType().Name + " " + Newtonsoft.Json.JsonConvert.SerializeObject(analyticsEvent);
        Debug.Log("Analytics event: " + text);
    }
}
