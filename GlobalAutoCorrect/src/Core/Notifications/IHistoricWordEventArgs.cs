/*
 * A read-only view of a corrected word's history: its count, the time it was last corrected,
 * whether counting is on, and the attempts list.
 */
using System;
using System.Collections.Generic;
using GlobalAutoCorrect.UI.ViewModels.CorrectionModule;

namespace GlobalAutoCorrect.Core.Notifications {
    internal interface IHistoricWordEventArgs
    {
        string CorrectWord { get; }

        int Count { get; }

        DateTime LastCorrected { get; }

        bool IsCounting { get; }

        List<ICorrectionCount> CorrectionAttempts { get; }
    }
}
