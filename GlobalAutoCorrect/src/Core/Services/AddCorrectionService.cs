namespace GlobalAutoCorrect.Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Castle.Core.Internal;
    using GlobalAutoCorrect.Core.Dto;
    using GlobalAutoCorrect.Core.IntelligentWordCorrection;
    using GlobalAutoCorrect.Core.Providers;
    using GlobalAutoCorrect.Core.RecordCorrections;
    using GlobalAutoCorrect.Core.Logging;

    /// <summary>
    /// A service that allows a consumer to add a correction to a user dictionary while undoing setting.
    /// </summary>
    public class AddCorrectionService : IDefineCorrection
    {
        /// <summary>
        /// The maximum correction distance during spell checks
        /// </summary>
        public static readonly int MaximumCorrectionDistance = 50;

        /// <summary>
        /// The maximum number of corrections provided by the spell checker
        /// </summary>
        public static readonly int MaxinumOfSuggestions = 10;

        private readonly ISpellCheck spellChecker;
        private readonly IRecordCorrections historicCorrections;
        private readonly IUpdatableCorrectionProvider userCorrectionProvider;

        #region Creation

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="spellChecker">The spell checker used when suggesting corrections for an incorrect word.</param>
        /// <param name="historicCorrections">A record of all corrections stored in the <see cref="CorrectWord"/> column of the <see cref="DatabaseCorrectionProvider.CorrectionsTable"/> in the database.</param>
        /// <param name="userCorrectionProvider">The amended correction file used when applying corrections back to the source application.</param>
        public AddCorrectionService(ISpellCheck spellChecker, IRecordCorrections historicCorrections, IUpdatableCorrectionProvider userCorrectionProvider)
        {
            if (spellChecker == null)
            {
                throw new ArgumentNullException(nameof(spellChecker));
            }

            if (historicCorrections == null)
            {
                throw new ArgumentNullException(nameof(historicCorrections));
            }

            this.spellChecker = spellChecker;
            this.historicCorrections = historicCorrections;
            this.userCorrectionProvider = userCorrectionProvider;
        }

        #endregion Creation

        /// <summary>
        /// Gets the all the incorrect words which have been corrected to a given word <paramref name="possibleCorrectWord"/> using <see cref="AddOrReplaceCorrection(string, string)"/>.
        /// </summary>
        /// <param name="possibleCorrectWord">A word mapped to an incorrect word</param>
        /// <returns>The list of all incorrect words which has been mapped to it.</returns>
        public Task<IEnumerable<string>> GetIncorrectWordsMappedTo(string possibleCorrectWord)
        {
            if (possibleCorrectWord.IsNullOrEmpty())
            {
                throw new ArgumentOutOfRangeException(nameof(possibleCorrectWord));
            }

            return this.historicCorrections.GetAnyIncorrectWordsCorrectedTo(possibleCorrectWord);
        }

        /// <summary>
        /// Gets the incorrect words and data mapped to.
        /// </summary>
        /// <param name="possibleCorrectWord">The possible correct word.</param>
        /// <returns></returns>
        public Task<IEnumerable<IncorrectWordData>> GetIncorrectWordsAndDataMappedTo(string possibleCorrectWord)
        {
            if (possibleCorrectWord.IsNullOrEmpty())
            {
                throw new ArgumentOutOfRangeException(nameof(possibleCorrectWord));
            }

            return this.historicCorrections.GetAnyIncorrectWordsDataCorrectedTo(possibleCorrectWord);
        }

        /// <summary>
        /// Gets the possible corrections for an <param name="incorrectWord"></param>. which can be accepted using <see cref="AddOrReplaceCorrection(string, string)"/>.
        /// If the word isnt know a maximum of <see cref="MaxinumOfSuggestions"/> will be returned from the intelligent correction categories.
        /// </summary>
        /// <param name="incorrectWord">An identified incorrect word</param>
        /// <returns>Collection of possible corrections to identified incorrect word.</returns>
        public Task<ISuggestedCorrections> GetPossibleCorrections(string incorrectWord)
        {
            return GetPossibleCorrections(incorrectWord, CancellationToken.None);
        }

        /// <summary>
        /// Gets the possible corrections asynchronously.
        /// </summary>
        /// <param name="incorrectWord">The incorrect word.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public Task<ISuggestedCorrections> GetPossibleCorrections(string incorrectWord, CancellationToken cancellationToken)
        {
            return Task.Run(() => this.spellChecker.GetSuggestedCorrections(incorrectWord, MaxinumOfSuggestions, MaximumCorrectionDistance), cancellationToken);
        }

        /// <summary>
        /// Gets the current correction for a <param name="incorrectWord"></param>.
        /// </summary>
        /// <param name="incorrectWord">An identified incorrect word</param>
        /// <returns>The original correction</returns>
        public Task<string> GetCurrentCorrection(string incorrectWord)
        {
            return Task.Run(() =>
                                {
                                    if (this.userCorrectionProvider.TryCorrect(incorrectWord, out string correctedWord))
                                    {
                                        return correctedWord;
                                    }

                                    return string.Empty;
                                });
        }

        /// <summary>
        /// Adds or replaces an incorrect -> correct mapping for future corrections. This is Undoable.
        /// Overrides all Global Controls Values.
        /// </summary>
        /// <param name="incorrectWord">The word which was incorrect</param>
        /// <param name="correctWord">The word to fix it</param>
        /// <returns>A task which must be awaited</returns>
        public async Task AddOrReplaceCorrection(string incorrectWord, string correctWord)
        {
            LogProvider.LogGa4Event(EventName.CorrectionAdded, EventCategory.Feature, EventFeature.Correction, new[] { EventCustomProperties.screen_type, LogProvider.ActiveWindow });

            await this.userCorrectionProvider.AddCorrection(incorrectWord, correctWord);

            this.historicCorrections.Add(incorrectWord, correctWord, CorrectionProviders.User);
        }

        /// <summary>
        /// Removes the specified correction
        /// </summary>
        /// <param name="correctWord">mapping made by the user</param>
        public async Task RemoveCorrection(string correctWord, List<string> incorrectMappings)
        {
            LogProvider.LogGa4Event(EventName.CorrectionRemoved, EventCategory.Feature, EventFeature.Correction);

            await this.userCorrectionProvider.RemoveCorrection(correctWord, incorrectMappings);

            this.historicCorrections.Delete(correctWord);
        }
    }
}
