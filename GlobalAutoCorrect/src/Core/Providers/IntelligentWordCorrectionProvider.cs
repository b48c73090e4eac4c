/*
 * Wraps an intelligent search as a correction provider. It filters the input before the search and
 * filters the search's result afterwards.
 */
using System;
using System.Text.RegularExpressions;
using GlobalAutoCorrect.Core.IntelligentWordCorrection;

namespace GlobalAutoCorrect.Core.Providers
{
    internal class IntelligentWordCorrectionProvider : ICorrectionProvider
    {
        private readonly IIntelligentSearch intelligentSearch;

        public IntelligentWordCorrectionProvider(IIntelligentSearch intelligentSearch, string name)
        {
            this.intelligentSearch = intelligentSearch;
            Name = name;
        }

        /// <summary>
        /// Returns false for null input, for words containing a digit, @, apostrophe or hyphen, and
        /// when the search finds nothing. When the suggestion differs only by case, it also returns
        /// false, although corrected still holds that suggestion.
        /// </summary>
        public bool TryCorrect(string possibleIncorrectWord, out string corrected)
        {
            corrected = null;

            if (possibleIncorrectWord == null)
            {
                return false;
            }

            if (!IsValidWord(possibleIncorrectWord))
            {
                return false;
            }

            var correctionFound = intelligentSearch.TryAutoCorrect(possibleIncorrectWord, out corrected);

            if (string.Equals(possibleIncorrectWord, corrected, StringComparison.CurrentCultureIgnoreCase) || !correctionFound)
            {
                return false;
            }

            return true;
        }

        private bool IsValidWord(string possibleIncorrectWord)
        {
            // "don't" and "e-mail" match the character class and are rejected, while "teh" passes.
            return !Regex.IsMatch(possibleIncorrectWord, @"([0-9@'-])");
        }

        public string Name { get; }
    }
}
