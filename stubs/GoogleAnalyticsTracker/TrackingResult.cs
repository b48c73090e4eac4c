// Stand-in for GoogleAnalyticsTracker.Core (not served): only the result type that IGoogleAnalytics4Service names.
namespace GoogleAnalyticsTracker.Core
{
    /// <summary>
    /// The outcome of one request to the analytics service.
    /// </summary>
    public class TrackingResult
    {
    }
}
