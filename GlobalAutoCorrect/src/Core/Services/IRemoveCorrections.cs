/*
 * Asynchronously removes a list of incorrect words mapped to one correct word.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Services
{
    public interface IRemoveCorrections
    {
        Task RemoveCorrection(string correctWord, List<string> incorrectWords);
    }
}
