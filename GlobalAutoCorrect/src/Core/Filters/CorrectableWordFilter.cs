/*
 * Accepts a word for correction only if it is not blank, has at most 50 characters, uses only
 * ASCII letters, digits, hyphens, apostrophes or @, and has no upper-case letter after the first
 * character.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace GlobalAutoCorrect.Core.Filters
{
    internal class CorrectableWordFilter : ICorrectableWordFilter
    {
        public bool IsCorrectable(string word)
        {
            if (string.IsNullOrWhiteSpace(word)) { return false; }
            if (word.Length > 50) { return false; }
            if (!Regex.IsMatch(word, @"^[a-zA-Z0-9-'@]+$")) { return false; }
            // "Hello" passes, "hELLo" fails.
            if (word.Substring(1, word.Length - 1).Any(c => char.IsUpper(c))) { return false; }

            return true;
        }
    }
}
