using System.Speech.Synthesis;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.UserSettings;

namespace GlobalAutoCorrect.Core.Pronunciations
{
    /// <summary>
    /// A word spoken by the system's speech synthesiser, at the rate and volume of the user's settings.
    /// </summary>
    public class PlayableTextToSpeech : IPlayablePronunciation
    {
        private readonly SpeechSynthesizer synthesizer = new SpeechSynthesizer();
        private readonly string word;

        public PlayableTextToSpeech(IUserSettingsRepository userSettingsRepository, string word)
        {
            this.word = word;
            this.synthesizer.Rate = userSettingsRepository.GetOrDefault(UserSettingKeys.TtsRate, 0);
            this.synthesizer.Volume = userSettingsRepository.GetOrDefault(UserSettingKeys.TtsVolume, 50);
        }

        public Task Play()
        {
            return Task.Run(() => this.synthesizer.Speak(this.word));
        }

        public void UpdateRate(int newRate)
        {
            this.synthesizer.Rate = newRate;
        }

        public void UpdateVolume(int newVolume)
        {
            this.synthesizer.Volume = newVolume;
        }

        public void Dispose()
        {
            this.synthesizer.Dispose();
        }
    }
}
