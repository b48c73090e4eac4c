using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.FileHelper;
using GlobalAutoCorrect.Core.Pronunciations;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Core.Storage;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using GlobalAutoCorrect.Windows.IntelligentWordCorrection;
using Xunit;

namespace Tests
{
    public class PronunciationTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task RecordedArchiveGivesTheWordsSoundBeforeTextToSpeech(bool encrypted)
        {
            var path = Path.Combine(folder, "sounds.zip");
            var sound = Encoding.ASCII.GetBytes("RIFF\0\0\0\0WAVEfmt ");
            IZipBuilder builder = new ZipArchiveBuilder(path);
            if (encrypted)
            {
                builder = new CryptoZipArchiveBuilder(new PasswordBasedAESEncryption("secret"), builder);
            }
            builder.AddStream(new MemoryStream(Encoding.UTF8.GetBytes("[Words]\r\nColour=colour_gb\r\nCOLOUR=colour_us\r\n")), WavPronunciationsProvider.EnGb)
                .AddStream(new MemoryStream(sound), "colour_gb.wav")
                .Complete();

            IReadZip zip = new ExtractOnlyArchive(path);
            if (encrypted)
            {
                zip = new CryptoZip(zip, new PasswordBasedAESEncryption("secret"));
            }
            using (zip)
            {
                var recorded = new WavPronunciationsProvider(CorrectionLanguage.ENGB, zip);
                Assert.True(recorded.HasPronunciation("COLOUR"));
                Assert.False(recorded.HasPronunciation("blue"));

                var connection = UserDatabase.CreateDatabase(Path.Combine(folder, "Users.db"), Guid.NewGuid, TimeSpan.FromDays(7), "English", "4.0");
                var settings = new SqlUserSettingsRepository(new SqlExecution(1, () => connection));
                var pronunciations = new PronunciationProvider(recorded, new TextToSpeechPronunciationProvider(settings));
                Assert.True(pronunciations.HasPronunciation("blue"));

                var wav = Path.Combine(Path.GetTempPath(), "colour_gb.wav");
                using (var playable = await pronunciations.GetPronciation("colour"))
                {
                    Assert.IsType<PlayableWavPronunciation>(playable);
                    Assert.Equal(sound, File.ReadAllBytes(wav));
                }
                Assert.False(File.Exists(wav));
            }
        }
    }
}
