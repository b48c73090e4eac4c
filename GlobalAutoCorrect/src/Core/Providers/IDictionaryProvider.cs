/*
 * Word lookups: a best definition as a string, and WordSense lists.
 * GetWordTypeSenseNumberAndIdForWord takes only a word, while the other list methods take a
 * WordSense list and the word and return a WordSense list, so their results can be passed from one
 * call to the next.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.WordSenses;

namespace GlobalAutoCorrect.Core.Providers
{
    public interface IDictionaryProvider
    {
        Task<string> GetBestDefinition(string word);

        Task<List<WordSense>> GetWordTypeSenseNumberAndIdForWord(string word);

        Task<List<WordSense>> GetDefinitionsForWordSenses(List<WordSense> wordSenses, string word);

        Task<List<WordSense>> GetExamplesForWordSenses(List<WordSense> wordSenses, string word);

        Task<List<WordSense>> GetSimilarWordsForWordSensesFromWordSenseTable(List<WordSense> wordSenses, string word);

        Task<List<WordSense>> GetSimilarWordsForWordSensesFromSimilarTable(List<WordSense> wordSenses, string word);
    }
}
