/*
 * Log severities and kinds; Verbose comes first, so it is the default value.
 */
namespace GlobalAutoCorrect.Core.Logging
{
    public enum LogLevel
    {
        Verbose,
        Error,
        Warning,
        Event,
        Pageview,

        ActiveWindow
    }
}
