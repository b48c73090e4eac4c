/*
 * Reads correction history: the incorrect words corrected to a given correct word (as plain
 * strings or with their data) and every historic entry. Counting for a correct word can be
 * stopped, reset or started. Four events, for new entries, removed entries, reset counts and added
 * counts, share RecorededCorrectionEventArgs.
 */
using System;
using System.Collections.Generic;
using GlobalAutoCorrect.Core.CorrectionHistory;
using GlobalAutoCorrect.Core.Notifications;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Dto;
using GlobalAutoCorrect.Core.RecordCorrections;

namespace GlobalAutoCorrect.Core.Providers
{
    public interface IHistoricProvider
    {
        Task<IEnumerable<IncorrectWordData>> GetAnyIncorrectWordsDataCorrectedTo(string correctWord);
        Task<IEnumerable<string>> GetAnyIncorrectWordsCorrectedTo(string correctWord);
        IEnumerable<IHistoricWordCorrection> GetAll();

        void StopCounting(string correctWord);

        void ResetCounting(string correctWord);

        void StartCounting(string correctWord);

        event EventHandler<RecorededCorrectionEventArgs> NewEntry;
        event EventHandler<RecorededCorrectionEventArgs> RemoveEntry;
        event EventHandler<RecorededCorrectionEventArgs> ResetCount;
        event EventHandler<RecorededCorrectionEventArgs> AddCount;
    }
}
