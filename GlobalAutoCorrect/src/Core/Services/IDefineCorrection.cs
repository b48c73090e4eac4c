/*
 * Correction lookups in both directions: from a possibly correct word to the incorrect words
 * mapped to it, with or without their data, and from an incorrect word to its current or possible
 * corrections. The possible-corrections lookup has an overload that takes a CancellationToken, and
 * the last two methods change mappings.
 */
using System.Collections.Generic;
using GlobalAutoCorrect.Core.Dto;
using GlobalAutoCorrect.Core.IntelligentWordCorrection;
using System.Threading;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Services
{
    public interface IDefineCorrection {
        Task<IEnumerable<string>> GetIncorrectWordsMappedTo(string possibleCorrectWord);

        Task<IEnumerable<IncorrectWordData>> GetIncorrectWordsAndDataMappedTo(string possibleCorrectWord);

        Task<ISuggestedCorrections> GetPossibleCorrections(string incorrectWord);

        Task<ISuggestedCorrections> GetPossibleCorrections(string incorrectWord, CancellationToken cancellationToken);

        Task<string> GetCurrentCorrection(string incorrectWord);

        Task AddOrReplaceCorrection(string incorrectWord, string correctWord);

        Task RemoveCorrection(string correctWord, List<string> incorrectMappings);
    }
}
