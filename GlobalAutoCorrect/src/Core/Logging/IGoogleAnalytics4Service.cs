/*
 * Sends data to a URL asynchronously and returns a GoogleAnalyticsTracker TrackingResult.
 */
using System.Threading.Tasks;
using GoogleAnalyticsTracker.Core;

namespace GlobalAutoCorrect.Core.Logging
{
    public interface IGoogleAnalytics4Service
    {
        Task<TrackingResult> RequestUrlAsync(string url, string data);
    }
}
