/*
 * Extends IHistoricProvider with writes: adding a correction with its source, deleting by correct
 * word, adding to the total count, and resetting all counts for a word.
 */
using GlobalAutoCorrect.Core.Providers;

namespace GlobalAutoCorrect.Core.RecordCorrections {
    public interface IRecordCorrections : IHistoricProvider
    {
        void Add(string incorrectWord, string correctWord, string source);
        void Delete(string correctWord);
        void AddToTotalCount(int incrimentAmmount);

        void ResetAllCountsFor(string word);
    }
}
