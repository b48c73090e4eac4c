using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Logging
{
    /// <summary>
    /// Writes the log and the analytics events through <see cref="Trace"/>; no analytics are sent anywhere.
    /// </summary>
    internal class TraceLogger : ILogger
    {
        public Task Log(LogLevel level, string message, string gaAction = "", string gaLabel = "",
            [CallerMemberName] string callerName = "", params string[] args)
        {
            Trace.WriteLine($"{level} [{callerName}] {message} {gaAction} {gaLabel} {string.Join(" ", args)}".TrimEnd());
            return Task.CompletedTask;
        }

        public Task LogAnalyticEvent(string message, string screenName, string eventValue, params string[] args)
        {
            return Log(LogLevel.Event, message, screenName, eventValue, nameof(LogAnalyticEvent), args);
        }

        public Task LogGa4Event(string eventName, string eventCategory, string eventFeature = "",
            string[] customParams = null)
        {
            return Log(LogLevel.Event, eventName, eventCategory, eventFeature, nameof(LogGa4Event), customParams ?? new string[0]);
        }
    }
}
