// Stand-in for the Google Analytics connector (GoogleAnalyticsConnector). Nothing is sent over the
// network: it logs the event it would send (category, action, label).
using UnityEngine;

public static class GoogleAnalyticsConnector
{
    public static void SendEventOnClearStage(int ikemenId)
    {
        Send("Stage", "Clear", "ikemen " + ikemenId);
    }

    public static void SendEventOnMissStage(int areaId)
    {
        Send("Stage", "Miss", "area " + areaId);
    }

    static void Send(string category, string action, string label)
    {
        Debug.Log("GoogleAnalytics: event category=" + category + " action=" + action + " label=" + label);
    }
}
