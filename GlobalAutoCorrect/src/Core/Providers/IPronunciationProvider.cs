/*
 * Reports whether a word has a pronunciation and asynchronously fetches a playable, disposable
 * one.
 */
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Pronunciations;

namespace GlobalAutoCorrect.Core.Providers
{
    public interface IPronunciationProvider
    {
        bool HasPronunciation(string word);

        Task<IPlayablePronunciation> GetPronciation(string word);
    }
}
