/*
 * Each of the eight constants has a value equal to its own name, and each matches a property name
 * on IEventParameters, so these strings can name those event parameters.
 */
namespace GlobalAutoCorrect.Core.Logging
{
    public static class EventCustomProperties
    {
        public const string custom_dictionary = "custom_dictionary";
        public const string excluded_programme = "excluded_programme";
        public const string launch_on_startup = "launch_on_startup";
        public const string show_window = "show_window";
        public const string correction_count = "correction_count";
        public const string share_data = "share_data";
        public const string screen_type = "screen_type";
        public const string active_app_paused = "active_app_paused";
    }
}
