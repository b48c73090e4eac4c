/*
 * Tells whether an install time falls within the trial, and outputs the days left.
 */
using System;

namespace GlobalAutoCorrect.Core.Activation
{
    public interface ITrial
    {
        bool CheckInTrial(DateTime installDateTime, out int daysLeft);
    }
}
