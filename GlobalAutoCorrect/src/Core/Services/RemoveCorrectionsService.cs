namespace GlobalAutoCorrect.Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using GlobalAutoCorrect.Core.Providers;
    using GlobalAutoCorrect.Core.RecordCorrections;
    using GlobalAutoCorrect.Core.Logging;

    /// <summary>
    /// A service to allow the removal of a correction from the user data.
    /// </summary>
    internal class RemoveCorrectionsService : IRemoveCorrections
    {
        private readonly IRecordCorrections recordCorretions;
        private readonly IUpdatableCorrectionProvider updateableCorrectionProvider;

        #region Creation

        /// <summary>
        /// Overloaded Constructor.
        /// </summary>
        /// <param name="recordCorretions">A class which writes changes to the database.</param>
        /// <param name="updateableCorrectionProvider">A class which updates the user corrections.</param>
        public RemoveCorrectionsService(IRecordCorrections recordCorretions, IUpdatableCorrectionProvider updateableCorrectionProvider)
        {
            if (recordCorretions == null)
            {
                throw new ArgumentNullException(nameof(recordCorretions));
            }

            if (updateableCorrectionProvider == null)
            {
                throw new ArgumentNullException(nameof(updateableCorrectionProvider));
            }
            
            this.recordCorretions = recordCorretions;
            this.updateableCorrectionProvider = updateableCorrectionProvider;            
        }

        #endregion Creation

        /// <summary>
        /// Removes the specified correction from the user corrections and deletes its record from the correction history.
        /// </summary>
        /// <param name="correctWord">The correct word.</param>
        /// <param name="incorrectWords">The incorrect word the users wants to remove from the replacements file.</param>
        public async Task RemoveCorrection(string correctWord, List<string> incorrectWords)
        {
            // The event is logged before the removal is attempted, so it is recorded even when the
            // removal fails.
            LogProvider.LogGa4Event(EventName.CorrectionRemoved, EventCategory.Feature, EventFeature.Correction);

            // The provider update is awaited first. If it throws, the history delete below never
            // runs and the history stays intact.
            await this.updateableCorrectionProvider.RemoveCorrection(correctWord, incorrectWords);

            // History is deleted by the correct word alone, not by each incorrect word passed in.
            this.recordCorretions.Delete(correctWord);
        }
    }
}
