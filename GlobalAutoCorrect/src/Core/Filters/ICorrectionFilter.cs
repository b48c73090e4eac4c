/*
 * A named check that accepts or rejects a pair made of an input word and its corrected word.
 */
namespace GlobalAutoCorrect.Core.Filters
{
    public interface ICorrectionFilter
    {
        bool ValidateCorrection(string inputWord, string correctedWord);

        string Name { get; }
    }
}
