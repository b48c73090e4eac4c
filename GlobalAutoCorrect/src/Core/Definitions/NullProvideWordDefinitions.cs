/*
 * Supplies no definitions: every lookup completes at once with a null string.
 */
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Definitions
{
    public class NullProvideWordDefinitions : IProvideWordDefinitions
    {
        public Task<string> GetBestDefinition(string word)
        {
            return Task.FromResult((string)null);
        }
    }
}
