/*
 * Describes one correction attempt, namely the input, output, whether a correction was made, the
 * provider that produced a candidate, the filter that rejected it and the providers that had none,
 * and provides a fluent builder that fills it step by step.
 */
using System.Collections.Generic;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Core.Filters;

namespace GlobalAutoCorrect.Core.Notifications
{
    public class AttemptedCorrectionsEventArgs : IAttemptedCorrectionsEventArgs
    {
        public bool CorrectionMade { get; set; }
        public string IncorrectWord { get; set; }
        public string CorrectedWord { get; set; }
        public List<ICorrectionProvider> UnsuccessfulProviders { get; set; }
        public ICorrectionProvider CorrectionSource { get; set; }
        public ICorrectionFilter FailedFilter { get; set; }

        public AttemptedCorrectionsEventArgs()
        {
            // Starts as an empty list so the builder can append providers without a null check.
            UnsuccessfulProviders = new List<ICorrectionProvider>();
        }
    }

	/// <summary>
	/// Wraps the single instance created in its constructor; each Add method overwrites one
	/// property and returns the builder for chaining.
	/// </summary>
	internal class AttemptedCorrectionsEventArgsBuilder : IAttemptedCorrectionsEventArgsBuilder
	{
		private readonly AttemptedCorrectionsEventArgs attemptedCorrectionsEventArgs;
		public AttemptedCorrectionsEventArgsBuilder()
		{
			this.attemptedCorrectionsEventArgs = new AttemptedCorrectionsEventArgs();
		}

		public IAttemptedCorrectionsEventArgsBuilder AddCorrectionMade(bool correctionMade)
		{
			this.attemptedCorrectionsEventArgs.CorrectionMade = correctionMade;
			return this;
		}

		public IAttemptedCorrectionsEventArgsBuilder AddInput(string inputWord)
		{
			this.attemptedCorrectionsEventArgs.IncorrectWord = inputWord;
			return this;
		}

		public IAttemptedCorrectionsEventArgsBuilder AddOutput(string outputWord)
		{
			this.attemptedCorrectionsEventArgs.CorrectedWord = outputWord;
			return this;
		}

		public IAttemptedCorrectionsEventArgsBuilder AddUnsuccessfulProviders(ICorrectionProvider correctionProvider)
		{
			// Appends, so repeated calls accumulate providers in call order.
			this.attemptedCorrectionsEventArgs.UnsuccessfulProviders.Add(correctionProvider);
			return this;
		}

		public IAttemptedCorrectionsEventArgsBuilder AddCorrectionSource(ICorrectionProvider correctionSource)
		{
			this.attemptedCorrectionsEventArgs.CorrectionSource = correctionSource;
			return this;
		}

		public IAttemptedCorrectionsEventArgsBuilder AddFailedFilter(ICorrectionFilter failedFilter)
		{
			this.attemptedCorrectionsEventArgs.FailedFilter = failedFilter;
			return this;
		}

		public AttemptedCorrectionsEventArgs Build()
		{
			// Returns the same instance, not a copy, so builder calls after Build change args
			// already handed out; use one builder per attempt.
			return this.attemptedCorrectionsEventArgs;
		}
	}
}
