namespace GlobalAutoCorrect.Core.Providers
{
    using GlobalAutoCorrect.Core.Logging;
    using GlobalAutoCorrect.Core.Pronunciations;
    using System.Linq;
    using System.Threading.Tasks;
    using GlobalAutoCorrect.Core.RecordCorrections;
    using GlobalAutoCorrect.Core.UserSettings;

    /// <summary>
    /// A pronunciation providing consisting of a central register of all the known pronunciation provides
    /// </summary>
    internal class PronunciationProvider : IPronunciationProvider
    {
        private readonly IPronunciationProvider[] providers;

        /// <summary>
        /// The array order sets priority: lookups stop at the first provider that reports a
        /// pronunciation. With no arguments the array is empty, so HasPronunciation returns false.
        /// </summary>
        public PronunciationProvider(params IPronunciationProvider[] providers)
        {
            this.providers = providers;
        }

        /// <summary>
        /// Determines whether this instance has pronunciation.
        /// </summary>
        /// <param name="word">The word.</param>
        /// <returns>
        ///   <c>true</c> if this instance has pronunciation the specified word; otherwise, <c>false</c>.
        /// </returns>
        public bool HasPronunciation(string word)
        {
            // Blank words are rejected here because some providers throw ArgumentNullException for
            // them rather than returning false.
            if (string.IsNullOrWhiteSpace(word))
            {
                return false;
            }

            return this.providers.Any(p => p.HasPronunciation(word));
        }

        /// <summary>
        /// Gets the pronciation.
        /// </summary>
        /// <param name="word">The word.</param>
        /// <returns>An instance of <see cref="IPlayablePronunciation"/></returns>
        public Task<IPlayablePronunciation> GetPronciation(string word)
        {
            var provider = providers.FirstOrDefault(p => p.HasPronunciation(word));

            // When no provider claims the word, this returns null rather than a task, so callers
            // must check for null before awaiting.
            return provider?.GetPronciation(word);
        }
    }
}
