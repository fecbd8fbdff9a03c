/// <summary>
/// Subscribes to "AnalyticsEvent" broadcasts in its constructor and unsubscribes in its finalizer;
/// the handler body is empty.
/// </summary>
public class MPBAnalytics : NUSingleton<MPBAnalytics>
{
    public MPBAnalytics()
    {
        NUBroadcastMessenger<string, string>.AddListener("AnalyticsEvent", HandleAnalyticsEvent);
    }

    ~MPBAnalytics()
    {
        NUBroadcastMessenger<string, string>.RemoveListener("AnalyticsEvent", HandleAnalyticsEvent);
    }

    public void HandleAnalyticsEvent(string eventName, string paramData)
    {
    }
}
