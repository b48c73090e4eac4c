/*
 * Asynchronous logging with three entry points: a levelled message with an optional analytics
 * action and label, an analytic event tied to a screen, and a GA4 event.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Logging
{
    public interface ILogger
    {
        /// <summary>
        /// callerName defaults to the calling member's name, but positional arguments after gaLabel
        /// fill callerName before they reach args.
        /// </summary>
        Task Log(LogLevel level, string message, string gaAction = "", string gaLabel = "",
            [CallerMemberName] string callerName = "", params string[] args);

        Task LogAnalyticEvent(string message, string screenName, string eventValue, params string[] args);

        Task LogGa4Event(string eventName, string eventCategory, string eventFeature = "",
            string[] customParams = null);
    }
}
