/*
 * Wraps a System.Timers.Timer behind IGacTimer. The constructor enables it, so it ticks at the
 * given interval and repeats before any Start call. SetTimer changes the interval in milliseconds.
 */
using System;
using System.Timers;

namespace GlobalAutoCorrect.Core.Activation
{
    public class GacTimer : IGacTimer
    {
        readonly Timer timer = new Timer();

        public GacTimer(TimeSpan timeSpan)
        {
            this.timer.Interval = timeSpan.TotalMilliseconds;
            this.timer.Enabled = true;
        }

        public event ElapsedEventHandler Elapsed
        {
            add { this.timer.Elapsed += value; }
            remove { this.timer.Elapsed -= value; }
        }

        public void Stop()
        {
            this.timer.Stop();
        }

        public void Start()
        {
            this.timer.Start();
        }

        public void SetTimer(int intervalInMilliseconds)
        {
            this.timer.Interval = intervalInMilliseconds;
        }
    }
}
