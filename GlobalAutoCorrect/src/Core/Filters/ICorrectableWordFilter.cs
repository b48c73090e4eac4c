/*
 * Tests whether a word is eligible for correction and returns a bool.
 */
namespace GlobalAutoCorrect.Core.Filters
{
    public interface ICorrectableWordFilter
    {
        bool IsCorrectable(string word);
    }
}
