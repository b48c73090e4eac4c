/*
 * Base for correctors: subclasses implement TryCorrect and report each attempt through
 * OnAttemptedCorrection, which raises AttemptedCorrection.
 */
using System;
using GlobalAutoCorrect.Core.Notifications;

namespace GlobalAutoCorrect.Core
{
    public abstract class AutoCorrect : INotifyCorrectionAttempts
    {
        /// <summary>
        /// Starting with an empty delegate lets OnAttemptedCorrection invoke the event without a
        /// null check.
        /// </summary>
        public event EventHandler<AttemptedCorrectionsEventArgs> AttemptedCorrection = delegate { };

        public abstract bool TryCorrect(string inputWord, out string correctedWord);

        protected virtual void OnAttemptedCorrection(AttemptedCorrectionsEventArgs args)
        {
            AttemptedCorrection(this, args);
        }
    }
}
