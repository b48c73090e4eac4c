/*
 * Reads a mapping from words to categories and gathers all the words for given categories from a
 * named column.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Providers {
    public interface ISettingsDictionaryProvider
    {
        Task<Dictionary<string, string>> GetWordCategoryMappings();
        Task<List<string>> GetAllWordsForCategories(List<string> categories, string columnName);
    }
}
