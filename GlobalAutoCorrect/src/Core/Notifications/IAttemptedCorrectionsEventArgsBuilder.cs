/*
 * A fluent builder in which every Add method returns the builder, so calls chain, and Build
 * produces AttemptedCorrectionsEventArgs. AddUnsuccessfulProviders takes one provider per call,
 * while IAttemptedCorrectionsEventArgs exposes a list.
 */
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Core.Filters;

namespace GlobalAutoCorrect.Core.Notifications
{
    internal interface IAttemptedCorrectionsEventArgsBuilder
    {
        IAttemptedCorrectionsEventArgsBuilder AddCorrectionMade(bool correctionMade);

        IAttemptedCorrectionsEventArgsBuilder AddInput(string inputWord);

        IAttemptedCorrectionsEventArgsBuilder AddOutput(string outputWord);

        IAttemptedCorrectionsEventArgsBuilder AddUnsuccessfulProviders(ICorrectionProvider correctionProvider);

        IAttemptedCorrectionsEventArgsBuilder AddCorrectionSource(ICorrectionProvider correctionSource);

        IAttemptedCorrectionsEventArgsBuilder AddFailedFilter(ICorrectionFilter failedFilter);

        AttemptedCorrectionsEventArgs Build();
    }
}
