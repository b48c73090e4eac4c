/*
 * Exposes an event that carries AttemptedCorrectionsEventArgs describing correction attempts.
 */
using System;
using GlobalAutoCorrect.Core.Notifications;

namespace GlobalAutoCorrect.Core
{
    public interface INotifyCorrectionAttempts
    {
        event EventHandler<AttemptedCorrectionsEventArgs> AttemptedCorrection;
    }
}
