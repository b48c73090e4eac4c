/*
 * Resets all counts for a correct word, and adds to a count.
 */
namespace GlobalAutoCorrect.Core.Services
{
    public interface IMigrateCorrectionsService
    {
        void ResetAllCountForCorrectWord(string word);
        void AddToCount(int count);
    }
}
