/*
 * Holds one historic correction record: the correct word, a nullable count with a counting flag,
 * the list of correction attempts, and when it was added and last corrected.
 */
using System;
using System.Collections.Generic;
using GlobalAutoCorrect.UI.ViewModels.CorrectionModule;

namespace GlobalAutoCorrect.Core.CorrectionHistory
{
    internal class HistoricWordCorrection : IHistoricWordCorrection
    {
        public HistoricWordCorrection(string correctWord, int? count, bool isCounting, List<ICorrectionCount> correctionAttempts, DateTime dateLastCorrected, DateTime dateAdded)
        {
            CorrectWord = correctWord;
            Count = count;
            IsCounting = isCounting;
            // The list is stored by reference, so later changes by the caller show through here.
            CorrectionAttempts = correctionAttempts;
            DateLastCorrected = dateLastCorrected;
            DateAdded = dateAdded;
        }
        public string CorrectWord { get; }
        public int? Count { get; set; }
        public bool IsCounting { get; set; }
        public List<ICorrectionCount> CorrectionAttempts { get; private set; }
        public DateTime DateLastCorrected { get; }
        public DateTime DateAdded { get; }
        public string Source { get; }

        public void SetCount(int? count)
        {
            Count = count;
        }
        public void IncrimentCount()
        {
            // Lifted nullable arithmetic: a Count of 4 becomes 5, but a null Count stays null.
            this.Count = this.Count + 1;
        }
    }
}
