/*
 * One correct word's correction history: an optional count, the dates it was added and last
 * corrected, a counting flag and the list of attempts. Both Count and SetCount accept null.
 */
using System;
using System.Collections.Generic;
using GlobalAutoCorrect.UI.ViewModels.CorrectionModule;

namespace GlobalAutoCorrect.Core.CorrectionHistory {
    public interface IHistoricWordCorrection
    {
        string CorrectWord { get; }
        int? Count { get; set; }
        DateTime DateLastCorrected { get; }
        DateTime DateAdded { get; }
        bool IsCounting { get; set; }

        List<ICorrectionCount> CorrectionAttempts { get; }

        void SetCount(int? count);
    }
}
