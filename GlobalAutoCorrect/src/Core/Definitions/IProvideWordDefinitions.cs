/*
 * Fetches the best definition for a word as an asynchronous string.
 */
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Definitions
{
    public interface IProvideWordDefinitions
    {
        Task<string> GetBestDefinition(string word);
    }
}
