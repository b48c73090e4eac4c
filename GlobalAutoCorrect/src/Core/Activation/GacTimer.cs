using System;
using System.Timers;

namespace GlobalAutoCorrect.Core.Activation
{
    public class GacTimer : IGacTimer
    {
        readonly Timer t = new Timer();

        public GacTimer(TimeSpan timeSpan)
        {
            this.t.Interval = timeSpan.TotalMilliseconds;
            this.t.Enabled = true;
        }

        public event ElapsedEventHandler Elapsed
        {
            add { this.t.Elapsed += value; }
            remove { this.t.Elapsed -= value; }
        }

        public void Stop()
        {
            this.t.Stop();
        }

        public void Start()
        {
            this.t.Start();
        }

        public void SetTimer(int intervalInMilliseconds)
        {
            this.t.Interval = intervalInMilliseconds;
        }
    }
}
