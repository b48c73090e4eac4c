/*
 * A correction provider whose mappings can change. The argument order differs: AddCorrection takes
 * the incorrect word first, while RemoveCorrection takes the correct word first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Providers
{
    public interface IUpdatableCorrectionProvider : ICorrectionProvider
    {
        Task AddCorrection(string incorrectWord, string correctWord);

        Task RemoveCorrection(string correctWord, List<string> incorrectWords);
    }
}
