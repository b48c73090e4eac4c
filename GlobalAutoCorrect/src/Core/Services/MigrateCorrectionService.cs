namespace GlobalAutoCorrect.Core.Services
{
    using System;
    using GlobalAutoCorrect.Core.Providers;
    using GlobalAutoCorrect.Core.RecordCorrections;

    /// <summary>
    /// A service to allow the manipulation of correction history data directly
    /// </summary>
    internal class MigrateCorrectionService : IMigrateCorrectionsService
    {
        private readonly IRecordCorrections historicCorrections;

        public MigrateCorrectionService(IRecordCorrections historicCorrections)
        {
            if (historicCorrections == null)
            {
                throw new ArgumentNullException(nameof(historicCorrections));
            }

            this.historicCorrections = historicCorrections;
        }

        /// <summary>
        /// Resets the count for a given word to 0
        /// </summary>
        /// <param name="word">correct word</param>
        public void ResetAllCountForCorrectWord(string word)
        {
            // Only null is rejected. Empty or whitespace words are passed on unchanged.
            if (word == null)
            {
                throw new ArgumentNullException(nameof(word));
            }

            this.historicCorrections.ResetAllCountsFor(word);
        }

        /// <summary>
        /// Add to the total count
        /// </summary>
        /// <param name="ammount">amount to add</param>
        public void AddToCount(int ammount)
        {
            // The amount is not checked. Zero and negative values are forwarded as they are.
            this.historicCorrections.AddToTotalCount(ammount);
        }
    }
}
