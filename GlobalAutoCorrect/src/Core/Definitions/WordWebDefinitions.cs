/*
 * Looks up a word's definition by removing punctuation characters, upper-casing what remains and
 * handing the result to the injected dictionary provider, whose task is returned unchanged. Null,
 * empty or whitespace-only words throw instead of reaching the provider.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Providers;

namespace GlobalAutoCorrect.Core.Definitions
{
    internal class WordWebDefinitions : IProvideWordDefinitions
    {
        private readonly IDictionaryProvider provider;

        public WordWebDefinitions(IDictionaryProvider provider)
        {
            this.provider = provider;
        }

        #region IProvideWordDefinitions
        public Task<string> GetBestDefinition(string word)
        {
            if (string.IsNullOrWhiteSpace(word)) { throw new ArgumentNullException(nameof(word)); }
            
            // For example, "don't," becomes "DONT".
            word = FormattWord(word);

            return provider.GetBestDefinition(word);
        }

        #endregion

        /// <summary>
        /// Formats the word before it is looked up in the dictionary:
        /// punctuation is stripped and the word is upper-cased.
        /// </summary>
        private string FormattWord(string word)
        {
            word = StripPunctuation(word);
            word = CapitalisedWord(word);

            return word;
        }

        private string CapitalisedWord(string word)
        {
            // ToUpper uses the current culture.
            return word.ToUpper();
        }

        private string StripPunctuation(string word)
        {
            // char.IsPunctuation also matches hyphens and apostrophes, so "e-mail" becomes "email"
            // before upper-casing.
            return new string(word.ToCharArray().Where(c => !Char.IsPunctuation(c)).ToArray());
        }
    }
}
