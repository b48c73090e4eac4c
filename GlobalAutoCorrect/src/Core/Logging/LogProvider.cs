using System.Runtime.CompilerServices;

namespace GlobalAutoCorrect.Core.Logging
{
    /// <summary>
    /// The program's log, handed on to its <see cref="ILogger"/>.
    /// </summary>
    public static class LogProvider
    {
        private static readonly ILogger Logger = new TraceLogger();

        /// <summary>
        /// The process name of the window in the foreground.
        /// </summary>
        public static string ActiveWindow { get; set; }

        public static void Log(LogLevel level, string message, string gaAction = "", string gaLabel = "",
            [CallerMemberName] string callerName = "")
        {
            Logger.Log(level, message, gaAction, gaLabel, callerName);
        }

        public static void LogGa4Event(string eventName, string eventCategory, string eventFeature = "",
            string[] customParams = null)
        {
            Logger.LogGa4Event(eventName, eventCategory, eventFeature, customParams);
        }
    }

    public static class EventName
    {
        public const string CorrectionAdded = "correction_added";
        public const string CorrectionRemoved = "correction_removed";
        public const string TutorialLaunched = "tutorial_launched";
        public const string CorrectionsPrinted = "corrections_printed";
    }

    public static class EventCategory
    {
        public const string Feature = "feature";
        public const string Help = "help";
    }

    public static class EventFeature
    {
        public const string Correction = "correction";
    }
}
