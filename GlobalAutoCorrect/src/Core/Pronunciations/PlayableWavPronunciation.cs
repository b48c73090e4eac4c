using System.IO;
using System.Media;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Pronunciations
{
    /// <summary>
    /// A recorded pronunciation in a wav file of its own, which is deleted when disposed.
    /// </summary>
    public class PlayableWavPronunciation : IPlayablePronunciation
    {
        private readonly string wavPath;

        public PlayableWavPronunciation(string wavPath)
        {
            this.wavPath = wavPath;
        }

        public Task Play()
        {
            return Task.Run(() =>
            {
                using (var player = new SoundPlayer(wavPath))
                {
                    player.PlaySync();
                }
            });
        }

        public void UpdateRate(int newRate)
        {
            // A recording plays at the rate it was recorded at.
        }

        public void UpdateVolume(int newVolume)
        {
            // A recording plays at the system's volume.
        }

        public void Dispose()
        {
            File.Delete(wavPath);
        }
    }
}
