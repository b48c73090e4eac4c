/*
 * Writes word lists fetched from the settings dictionary provider to disk. BuildDictionaryTextFile
 * writes the word-list column to "<path>.txt" as UTF-8 without a byte-order mark, and
 * BuildDictionaryDicFile writes the dictionary column to "<path>.dic" as UTF-16 little-endian with
 * a byte-order mark. The delete methods remove the same files and ignore any error. Each build or
 * delete then raises the matching event with null arguments, so subscribers hear about deletions
 * as well as builds.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Providers;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Dictionary
{
    internal class SettingsDictionaryBuilder : ISettingsDictionaryBuilder
    {
        private readonly ISettingsDictionaryProvider provider;

        #region ISettingsDictionaryBuilder
        /// <summary>
        /// Initialised with empty delegates, so raising them never needs a null check.
        /// </summary>
        public event EventHandler DictionaryDicFileBuilt = delegate { };
        public event EventHandler DictionaryTextFileBuilt = delegate { };

        public SettingsDictionaryBuilder(ISettingsDictionaryProvider provider)
        {
            if (provider == null) { throw new ArgumentNullException(nameof(provider)); }

            this.provider = provider;
        }

        public async Task BuildDictionaryTextFile(List<string> wordsList, string outputLocationWithoutExtension)
        {
            if (wordsList == null) { throw new ArgumentNullException(nameof(wordsList)); }
            if (outputLocationWithoutExtension == null) { throw new ArgumentNullException(nameof(outputLocationWithoutExtension)); }

            // The column name chooses which column of the matching categories is returned.
            var result = await provider.GetAllWordsForCategories(wordsList, SettingsDictionaryProvider.WordListTextColumnName).ConfigureAwait(false);

            string fullPath = outputLocationWithoutExtension + ".txt";
            await WriteToFileUtf8(fullPath, result).ConfigureAwait(false);

            // Raised only after the file is written; if fetching or writing throws, no event is
            // raised.
            DictionaryTextFileBuilt(this, null);
        }

        public void DeleteDictionaryTextFile(string outputLocationWithoutExtension)
        {
            if (outputLocationWithoutExtension == null) { throw new ArgumentNullException(nameof(outputLocationWithoutExtension)); }

            string fullPath = outputLocationWithoutExtension + ".txt";

            // A missing file is not an error for File.Delete; other failures, such as a locked
            // file, are ignored and the event below is still raised.
            try
            {
                File.Delete(fullPath);
            }
            catch (Exception)
            {
            }

            DictionaryTextFileBuilt(this, null);
        }

        public async Task BuildDictionaryDicFile(List<string> wordsList, string outputLocationWithoutExtension)
        {
            if (wordsList == null) { throw new ArgumentNullException(nameof(wordsList)); }
            if (outputLocationWithoutExtension == null) { throw new ArgumentNullException(nameof(outputLocationWithoutExtension)); }

            var result = await provider.GetAllWordsForCategories(wordsList, SettingsDictionaryProvider.WordListDictionaryColumnName).ConfigureAwait(false);

            string fullPath = outputLocationWithoutExtension + ".dic";

            await WriteToFileUnicode(fullPath, result).ConfigureAwait(false);

            DictionaryDicFileBuilt(this, null);
        }

        public void DeleteDictionaryDicFile(string outputLocationWithoutExtension)
        {
            if (outputLocationWithoutExtension == null) { throw new ArgumentNullException(nameof(outputLocationWithoutExtension)); }

            string fullPath = outputLocationWithoutExtension + ".dic";
            try
            {
                File.Delete(fullPath);
            }
            catch (Exception)
            {
            }

            DictionaryDicFileBuilt(this, null);
        }

        private async Task WriteToFileUnicode(string outputLocation, List<string> words)
        {
            // create the file or empty it if it exists
            try
            {
                // Creating and disposing a StreamWriter creates the file or truncates it to zero
                // length; if this fails, the FileMode.Open below throws instead.
                using (new StreamWriter(outputLocation))
                {

                }
            }
            catch (Exception)
            {
            }

            // FileMode.Open needs the file to exist, which the step above ensures; the file is
            // empty, so no old bytes remain after the new words.
            using (var sw = new StreamWriter(File.Open(outputLocation, FileMode.Open, FileAccess.ReadWrite), System.Text.Encoding.Unicode))
            {
                foreach (var word in words)
                {
                    // Round-tripping through UTF-16 bytes returns the same text, except that an
                    // unpaired surrogate comes back as U+FFFD.
                    byte[] bytes = System.Text.Encoding.Unicode.GetBytes(word);
                    await sw.WriteLineAsync(System.Text.Encoding.Unicode.GetString(bytes)).ConfigureAwait(false);
                }
            }
        }

        private async Task WriteToFileUtf8(string outputLocation, List<string> words)
        {
            // create the file or empty it if it exists
            try
            {
                using (new StreamWriter(outputLocation))
                {

                }
            }
            catch (Exception)
            {
            }

            // Each word is written on its own line with the writer's default newline, with no
            // byte-order mark.
            using (var sw = new StreamWriter(new FileStream(outputLocation, FileMode.Open, FileAccess.ReadWrite), new UTF8Encoding(false)))
            {
                foreach (var word in words)
                {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(word);
                    await sw.WriteLineAsync(System.Text.Encoding.UTF8.GetString(bytes)).ConfigureAwait(false);
                }
            }
        }

        #endregion
    }
}
