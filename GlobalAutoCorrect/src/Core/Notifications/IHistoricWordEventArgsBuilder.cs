/*
 * A chained builder whose Add methods each return the builder and whose Build yields
 * HistoricWordEventArgs. It sets corrected and incorrect words, a count, a last-corrected time, a
 * counting flag and the correction attempts.
 */
using System;
using System.Collections.Generic;
using GlobalAutoCorrect.UI.ViewModels.CorrectionModule;

namespace GlobalAutoCorrect.Core.Notifications {
    internal interface IHistoricWordEventArgsBuilder
    {
        IHistoricWordEventArgsBuilder AddCorrectedWord(string correctedWord);
        IHistoricWordEventArgsBuilder AddIncorrectWord(string incorrctWord);
        IHistoricWordEventArgsBuilder AddCount(int count);
        IHistoricWordEventArgsBuilder AddLastCorrectedDateTime(DateTime dateTime);
        IHistoricWordEventArgsBuilder AddIsCounting(bool isCounting);
        IHistoricWordEventArgsBuilder AddCorrectionAttempts(List<ICorrectionCount> correctionAttempt);

        HistoricWordEventArgs Build();
    }
}
