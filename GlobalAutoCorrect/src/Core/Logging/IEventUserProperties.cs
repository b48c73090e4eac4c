/*
 * Twelve user-level analytics properties, each wrapped in an IUserPropertyValue whose single value
 * string holds the data: app name, version and platform, licence type, and details of the browser,
 * device, display, operating system and time zone.
 */
namespace GlobalAutoCorrect.Core.Logging
{
    public interface IEventUserProperties
    {
        IUserPropertyValue app_name { get; set; }
        IUserPropertyValue app_version { get; set; }
        IUserPropertyValue platform { get; set; }

        IUserPropertyValue license_type { get; set; }
        IUserPropertyValue browser_version { get; set; }
        IUserPropertyValue device_type { get; set; }
        IUserPropertyValue dpi { get; set; }
        IUserPropertyValue os { get; set; }
        IUserPropertyValue os_language { get; set; }
        IUserPropertyValue os_version { get; set; }
        IUserPropertyValue screen_resolution { get; set; }
        IUserPropertyValue timezone { get; set; }
    }
}
