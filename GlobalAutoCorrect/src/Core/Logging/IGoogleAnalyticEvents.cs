/*
 * One analytics event: a name and its parameters.
 */
namespace GlobalAutoCorrect.Core.Logging
{
    public interface IGoogleAnalyticEvents
    {
        string name { get; set; }
        IEventParameters @params { get; set; }
    }
}
