/*
 * Supplies a text-to-speech pronunciation for any non-blank word. It claims every such word and
 * builds a PlayableTextToSpeech from the user settings repository and the word, wrapping
 * construction failures in a PronunciationException.
 */
namespace GlobalAutoCorrect.Core.Providers
{
    using System;
    using GlobalAutoCorrect.Core.Logging;
    using GlobalAutoCorrect.Core.Pronunciations;
    using GlobalAutoCorrect.Core.UserSettings;
    using System.Threading.Tasks;

    /// <summary>
    /// A class providing consumers with a pronunciation of a text to speech file for a given word.
    /// </summary>
    internal class TextToSpeechPronunciationProvider : IPronunciationProvider
    {
        private readonly IUserSettingsRepository userSettingsRepo;

        public TextToSpeechPronunciationProvider(IUserSettingsRepository userSettingsRepo)
        {
            if (userSettingsRepo == null)
            {
                throw new ArgumentNullException(nameof(userSettingsRepo));
            }

            this.userSettingsRepo = userSettingsRepo;
        }

        public bool HasPronunciation(string word)
        {
            if (string.IsNullOrWhiteSpace(word))
            {
                throw new ArgumentNullException(nameof(word));
            }

            // Any non-blank word counts as pronounceable. The composite PronunciationProvider
            // takes the first provider that reports true, so this one is picked whenever the
            // search reaches it.
            return true;
        }

        public async Task<IPlayablePronunciation> GetPronciation(string word)
        {
            if (string.IsNullOrWhiteSpace(word))
            {
                throw new ArgumentNullException(nameof(word));
            }

            try
            {
                // The sound object is built synchronously here, before Task.Run, so a failing
                // constructor lands in the catch below and is rethrown as a PronunciationException
                // that names the word.
                IPlayablePronunciation sound = new PlayableTextToSpeech(this.userSettingsRepo, word);

                return await Task.Run(() =>
                 {
                     return sound;
                 }); 
            }
            catch (Exception ex)
            {
                throw new PronunciationException("Failed to play " + word, ex);
            }
        }
    }
}
