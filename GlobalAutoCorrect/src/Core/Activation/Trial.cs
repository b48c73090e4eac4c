/*
 * Decides whether a trial is still running by comparing an install time with a clock's Now, and
 * reports the whole days left. Both constructors throw when the trial length is zero or less.
 */
using System;
using GlobalAutoCorrect.Core.Activation;

namespace GlobalAutoCorrect.Core.Activation
{
    public class Trial : ITrial
    {
        private readonly int totalTrialDays;
        private readonly IClock clock;

        public Trial(int totalTrialDays)
        {
            if (totalTrialDays <= 0)
                throw new ArgumentOutOfRangeException("totalTrialDays");
            this.totalTrialDays = totalTrialDays;
            clock = new SystemClock();
        }

        public Trial(IClock clock, int totalTrialDays)
        {
            if (clock == null)
            {
                throw new ArgumentNullException("clock");
            }

            if (totalTrialDays <= 0)
                throw new ArgumentOutOfRangeException("totalTrialDays");

            this.clock = clock;
            this.totalTrialDays = totalTrialDays;
        }

        public bool CheckInTrial(DateTime installDateTime, out int daysLeft)
        {
            // Both bounds are strict, so an install time at or after Now, or one exactly
            // totalTrialDays old, is outside the trial and yields daysLeft 0.
            if (installDateTime.AddDays(totalTrialDays) > clock.Now && installDateTime < clock.Now)
            {
                var daysInFloatingPoints = (installDateTime - clock.Now).TotalDays;
                // The difference is negative and the cast truncates toward zero. With 30 days and
                // an install 2.5 days ago, -2.5 becomes -2, so daysLeft is 28.
                daysLeft = totalTrialDays + (int)daysInFloatingPoints;
                return true;
            }

            daysLeft = 0;
            return false;
        }
    }
}
