/*
 * Carries a historic word's correct and incorrect spellings, count, last correction time, counting
 * flag and correction attempts, with a fluent builder that sets them one at a time on a single
 * instance.
 */
using System;
using System.Collections.Generic;
using GlobalAutoCorrect.UI.ViewModels.CorrectionModule;

namespace GlobalAutoCorrect.Core.Notifications
{
	internal class HistoricWordEventArgs : IHistoricWordEventArgs
	{
		public string CorrectWord { get; set; }
		public string IncorrectWord { get; set; }
		public int Count { get; set; }
		public DateTime LastCorrected { get; set; }
		public bool IsCounting { get; set; }
		public List<ICorrectionCount> CorrectionAttempts { get; set; }
	}

	internal class HistoricWordEventArgsBuilder : IHistoricWordEventArgsBuilder
	{
		/// <summary>
		/// Created once in the constructor, filled by the Add methods and returned by Build, so
		/// built args and the builder share state.
		/// </summary>
		private readonly HistoricWordEventArgs historicWordEventArgs;
		public HistoricWordEventArgsBuilder()
		{
			this.historicWordEventArgs = new HistoricWordEventArgs();
		}

		public IHistoricWordEventArgsBuilder AddCorrectedWord(string correctedWord)
		{
			this.historicWordEventArgs.CorrectWord = correctedWord;
			return this;
		}

		public IHistoricWordEventArgsBuilder AddIncorrectWord(string incorrctWord)
		{
			this.historicWordEventArgs.IncorrectWord = incorrctWord;
			return this;
		}

		public IHistoricWordEventArgsBuilder AddCount(int count)
		{
			this.historicWordEventArgs.Count = count;
			return this;
		}

		public IHistoricWordEventArgsBuilder AddLastCorrectedDateTime(DateTime dateTime)
		{
			this.historicWordEventArgs.LastCorrected = dateTime;
			return this;
		}

		public IHistoricWordEventArgsBuilder AddIsCounting(bool isCounting)
		{
			this.historicWordEventArgs.IsCounting = isCounting;
			return this;
		}

		public IHistoricWordEventArgsBuilder AddCorrectionAttempts(List<ICorrectionCount> correctionAttempts)
		{
			// Stores the caller's list reference, not a copy.
			this.historicWordEventArgs.CorrectionAttempts = correctionAttempts;
			return this;
		}

		public HistoricWordEventArgs Build()
		{
			// Properties never set keep their defaults: null strings and list, a count of 0,
			// DateTime.MinValue and false.
			return this.historicWordEventArgs;
		}
	}
}
