/*
 * Gets suggested corrections for a word, bounded by the quantity and maxDistance parameters.
 */
namespace GlobalAutoCorrect.Core.IntelligentWordCorrection
{
    public interface ISpellCheck
    {
        ISuggestedCorrections GetSuggestedCorrections(
            string incorrectWord, int quantity, int maxDistance);
    }
}
