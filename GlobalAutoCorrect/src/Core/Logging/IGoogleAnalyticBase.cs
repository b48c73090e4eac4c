/*
 * The top level of an analytics payload: client and user ids, user properties, and events.
 */
namespace GlobalAutoCorrect.Core.Logging
{
    public interface IGoogleAnalyticBase
    {
        string client_id { get; set; }
        string user_id { get; set; }
        IEventUserProperties user_properties { get; set; }
        IGoogleAnalyticEvents events { get; set; }
    }
}
