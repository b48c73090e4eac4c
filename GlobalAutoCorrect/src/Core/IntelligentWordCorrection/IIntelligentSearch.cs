/*
 * Try-pattern autocorrect: returns whether a correction was found and outputs that correction.
 */
namespace GlobalAutoCorrect.Core.IntelligentWordCorrection
{
    public interface IIntelligentSearch
    {
        bool TryAutoCorrect(string possibleIncorrectWord, out string correctedWord);
    }
}
