/*
 * Builds an index from a word-to-sound list stored in a zip, and extracts a sound only when it is
 * asked for. The constructor reads the whole language-specific list from the zip straight away.
 * Each word is stored in lowercase with a deferred loader that copies the referenced wav from the
 * zip into the temp folder and wraps that file for playback. HasPronunciation and GetPronciation
 * lowercase their argument before the lookup. The loader runs on a thread-pool task, and any
 * failure in it is rethrown as a PronunciationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.FileHelper;
using GlobalAutoCorrect.Core.Pronunciations;
using GlobalAutoCorrect.Core.Storage;
using GlobalAutoCorrect.Windows.IntelligentWordCorrection;

namespace GlobalAutoCorrect.Core.Providers
{
    //This class works from an inifile within a zip file that maps words to the .wav files in that zip to play.
    public class WavPronunciationsProvider : IPronunciationProvider
    {
        /// <summary>
        /// Names of the list entries inside the zip: CreateIndex uses EnUs for
        /// CorrectionLanguage.ENUS and EnGb for every other language.
        /// </summary>
        public static readonly string EnGb = "en_GB_references.ini";
        public static readonly string EnUs = "en_US_references.ini";

        private readonly IReadZip readZip;
        /// <summary>
        /// Holds a factory per word rather than a sound, so nothing is extracted until
        /// GetPronciation calls it.
        /// </summary>
        private readonly Dictionary<string, Func<IPlayablePronunciation>> playableSoundFiles;


        public WavPronunciationsProvider(string pathToZip, CorrectionLanguage language)
            : this(language, new ExtractOnlyArchive(pathToZip))
        {
        }


        public WavPronunciationsProvider(CorrectionLanguage language, IReadZip readZip)
        {
            this.readZip = readZip;
            playableSoundFiles = new Dictionary<string, Func<IPlayablePronunciation>>();
            // The index is built during construction, so an unreadable zip or a missing list entry
            // makes the constructor throw.
            CreateIndex(language);
        }

        private void CreateIndex(CorrectionLanguage language)
        {
            var sourcePath = language == CorrectionLanguage.ENUS ? EnUs : EnGb;

            using (var reader = new StreamReader(readZip.OpenForRead(sourcePath)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // The line is split on '=', so "Hello=hello_1" gives the key "hello" and,
                    // later, the entry "hello_1.wav"; a line without '=' is still indexed, and its
                    // missing items[1] only fails when the loader runs, surfacing as a
                    // PronunciationException.
                    var items = line.Split('=');
                    var word = items[0];
                    // Lines starting with '[' (INI section headers) are skipped, and the first
                    // entry for a word wins over later duplicates.
                    if (playableSoundFiles.ContainsKey(word.ToLower()) || word.StartsWith("["))
                        continue;

                    playableSoundFiles[word.ToLower()] = () =>
                    {
                        var wav = items[1] + ".wav";

                        //Copy sound to tempfile.  This is necessary as the locked resource within DotNet zip cannot
                        //be used directly
                        var tempFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(wav));
                        using (var file = File.Create(tempFile))
                        {
                            using (var sound = readZip.OpenForRead(wav))
                            {
                                sound.CopyTo(file);
                            }
                        }

                        return new PlayableWavPronunciation(tempFile);
                    };

                }
            }
        }


        public bool HasPronunciation(string word)
        {
            return playableSoundFiles.ContainsKey(word.ToLower());
        }


        public async Task<IPlayablePronunciation> GetPronciation(string word)
        {
            Func<IPlayablePronunciation> pronounce;
            if (!playableSoundFiles.TryGetValue(word.ToLower(), out pronounce))
            {
                // The not-found case is thrown before the try block, so it is not wrapped a second
                // time.
                throw new PronunciationException("No such pronunciation for " + word);

            }
            try
            {
                return await Task.Run(pronounce);

            }
            catch (Exception e)
            {
                throw new PronunciationException("Failed to pronounce " + word, e);
            }
        }
    }
}
