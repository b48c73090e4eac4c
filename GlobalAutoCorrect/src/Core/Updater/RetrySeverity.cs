/*
 * Retry intervals, hourly or daily; Hourly is the default value.
 */
namespace GlobalAutoCorrect.Core.Updater
{
    public enum RetrySeverity
    {
        Hourly,
        Daily
    }
}
