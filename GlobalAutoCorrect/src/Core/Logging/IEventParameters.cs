/*
 * The parameters of one analytics event, all held as strings: category, feature and engagement
 * time; the eight custom keys listed in EventCustomProperties; and a timestamp and session_id.
 */
namespace GlobalAutoCorrect.Core.Logging
{
    public interface IEventParameters
    {
        string category { get; set; }
        string feature { get; set;  }
        string engagement_time_msec { get; set;  }

        string custom_dictionary { get; set; }
        string excluded_programme { get; set; }
        string launch_on_startup { get; set; }
        string show_window { get; set; }
        string correction_count { get; set; }
        string share_data { get; set; }
        string screen_type { get; set; }
        string timestamp { get; set; }
        string active_app_paused { get; set; }
        string session_id { get; set; }
    }
}
