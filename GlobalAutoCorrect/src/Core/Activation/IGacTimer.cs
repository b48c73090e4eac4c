/*
 * A timer that can be started and stopped, with a millisecond interval setter and a System.Timers
 * Elapsed event.
 */
using System.Timers;

namespace GlobalAutoCorrect.Core.Activation
{
     public interface IGacTimer
     {
        void Start();
        void Stop();
        void SetTimer(int intervalInMilliseconds);
        event ElapsedEventHandler Elapsed;
    }
}
