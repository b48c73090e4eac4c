/*
 * Corrects one word at a time by stripping formatting, checking the word is correctable, then
 * asking each correction source in array order until one provider returns a candidate. That
 * candidate must pass every filter of the same source; if all accept, formatting is restored and
 * true is returned, but if one rejects it the attempt ends with false and later sources are not
 * consulted. Each attempt that passes the correctability check fills one event args object through
 * a builder and raises AttemptedCorrection on a thread-pool task. The shown formatters keep what
 * they removed until Restore, so the remove and restore calls of one attempt must stay paired.
 */
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Filters;
using GlobalAutoCorrect.Core.Formatting;
using GlobalAutoCorrect.Core.Notifications;

namespace GlobalAutoCorrect.Core
{
    public class GlobalAutoCorrect : AutoCorrect
    {
        private readonly ICorrectableWordFilter correctableWordFilter;
        private readonly CorrectionSource [] correctionSources;
        private readonly IRemoveAndRestoreFormatting removeAndRestoreFormatting;

        /// <summary>
        /// Task of the most recent event delivery, replaced by every attempt that raises an event;
        /// a caller can await it to know the handlers have run.
        /// </summary>
        public Task LastAttemptedCorrectionEventDelivery;

        public GlobalAutoCorrect(ICorrectableWordFilter correctableWordFilter, CorrectionSource [] correctionSources, IRemoveAndRestoreFormatting removeAndRestoreFormatting)
        {
            this.correctableWordFilter = correctableWordFilter;
            this.correctionSources = correctionSources;
            this.removeAndRestoreFormatting = removeAndRestoreFormatting;

            // Adds an empty handler so the event always has at least one subscriber.
            AttemptedCorrection += (sender, e) => { };
        }

        public override bool TryCorrect(string inputWord, out string correctedWord)
        {
            var attemptedCorrectionsEventArgsBuilder = new AttemptedCorrectionsEventArgsBuilder();
            // Stays null when the word is filtered out or no provider answers; after a filter
            // rejection it holds the provider's unrestored candidate.
            correctedWord = null;
            RemoveAndRememberCapitalisation(ref inputWord);
            // Words rejected here return false without raising any event.
            if (!correctableWordFilter.IsCorrectable(inputWord))
            {
                return false;
            }
            // Records the stripped input and a provisional CorrectionMade of false, which the
            // failure events keep.
            InitiallySetUpEventArgs(attemptedCorrectionsEventArgsBuilder, inputWord);
            foreach (var correctionSource in correctionSources)
            {
                // correctedWord is overwritten by each provider tried.
                if (correctionSource.CorrectionProvider.TryCorrect(inputWord, out correctedWord))
                {
                    foreach (var correctionFilter in correctionSource.CorrectionFilter)
                    {
                        if (!correctionFilter.ValidateCorrection(inputWord, correctedWord))
                        {
                            SendFailedAttemptAtCorrectionEvent(attemptedCorrectionsEventArgsBuilder, correctionFilter, correctionSource);
                            // A rejected candidate ends the whole attempt; the remaining sources
                            // are skipped.
                            return false;
                        }
                    }
                    // The event is built before formatting is restored, so with
                    // CapitalisationFormatter an input "Teh" sends "the" as CorrectedWord while
                    // the caller receives "The".
                    SendSuccesfulCorrectionEvent(attemptedCorrectionsEventArgsBuilder, correctedWord, correctionSource);
                    RestoreCapitalisation(ref correctedWord);
                    return true;
                }
                // Only providers that return false are listed as unsuccessful; the one that
                // produced a candidate goes into CorrectionSource instead.
                AddUnsuccessfullProvider(attemptedCorrectionsEventArgsBuilder, correctionSource);
            }
            SendFailedAttemptAtCorrectionEvent(attemptedCorrectionsEventArgsBuilder);
            return false;
        }

        private void SendFailedAttemptAtCorrectionEvent(AttemptedCorrectionsEventArgsBuilder attemptedCorrectionsEventArgsBuilder, ICorrectionFilter correctionFilter,
            CorrectionSource correctionSource)
        {
            attemptedCorrectionsEventArgsBuilder.AddFailedFilter(correctionFilter);
            attemptedCorrectionsEventArgsBuilder.AddCorrectionSource(correctionSource.CorrectionProvider);
            SendFailedAttemptAtCorrectionEvent(attemptedCorrectionsEventArgsBuilder);
        }

        private void RemoveAndRememberCapitalisation(ref string inputWord)
        {
            inputWord = removeAndRestoreFormatting.RemoveAndRemember(inputWord);
        }

        private void RestoreCapitalisation(ref string correctedWord)
        {
            correctedWord = removeAndRestoreFormatting.Restore(correctedWord);
        }

        private void SendFailedAttemptAtCorrectionEvent(AttemptedCorrectionsEventArgsBuilder attemptedCorrectionsEventArgsBuilder)
        {
            var eventArgs = attemptedCorrectionsEventArgsBuilder.Build();
            // Handlers run on a thread-pool thread, not the caller's; eventArgs is not changed by
            // this attempt after Build.
            this.LastAttemptedCorrectionEventDelivery = Task.Run(() => { OnAttemptedCorrection(eventArgs); });
        }

        private void AddUnsuccessfullProvider(AttemptedCorrectionsEventArgsBuilder attemptedCorrectionsEventArgsBuilder, CorrectionSource correctionSource)
        {
            attemptedCorrectionsEventArgsBuilder.AddUnsuccessfulProviders(correctionSource.CorrectionProvider);
        }

        private void InitiallySetUpEventArgs(AttemptedCorrectionsEventArgsBuilder attemptedCorrectionsEventArgsBuilder, string inputWord)
        {
            attemptedCorrectionsEventArgsBuilder.AddInput(inputWord);
            attemptedCorrectionsEventArgsBuilder.AddCorrectionMade(false);
        }

        private void SendSuccesfulCorrectionEvent(AttemptedCorrectionsEventArgsBuilder attemptedCorrectionsEventArgsBuilder, string correctedWord, CorrectionSource correctionSource)
        {
            attemptedCorrectionsEventArgsBuilder.AddCorrectionSource(correctionSource.CorrectionProvider);
            attemptedCorrectionsEventArgsBuilder.AddOutput(correctedWord);
            attemptedCorrectionsEventArgsBuilder.AddCorrectionMade(true);
            var eventArgs = attemptedCorrectionsEventArgsBuilder.Build();
            this.LastAttemptedCorrectionEventDelivery = Task.Run(() => { OnAttemptedCorrection(eventArgs); });
        }
    }
}
