/*
 * Serves word corrections from an in-memory map that is loaded from the SQLite corrections table.
 * The constructor starts an asynchronous load and exposes it as LoadCorrections. Until that task
 * finishes the map is empty, so every TryCorrect call returns false. Derived classes can add or
 * drop mappings in the map directly, and the next TryCorrect sees the change at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Providers
{
    internal class DatabaseCorrectionProvider : ICorrectionProvider
    {
        /// <summary>
        /// Table and column names that are spliced into the load query; only rows whose Removed
        /// column is 0 are loaded.
        /// </summary>
        public static readonly string CorrectionsTable = "AutoCorrections";
        public static readonly string IncorrectColumn = "Incorrect";
        public static readonly string CorrectColumn = "Correct";
        public static readonly string RemovedColumn = "Removed";

        public static readonly string BannedTable = "IAC_banned";
        public static readonly string BannedColumn = "Word";

        public static readonly string CorrectionCount = "CorrectionCount";
        public static readonly string CorrectionCountCorrectWord = "CorrectWord";
        public static readonly string CorrectionCountIncorrectWordColumn = "IncorrectWord";

        protected readonly ISqlExecution SqlExecutor;
        /// <summary>
        /// Keys are incorrect words and values are their corrections. The default comparer makes
        /// lookups case-sensitive, so a mapping for "teh" does not match "Teh".
        /// </summary>
        private Dictionary<string, string> Corrections = new Dictionary<string, string>();

        public DatabaseCorrectionProvider(ISqlExecution sqlExecutor, string name)
        {
            SqlExecutor = sqlExecutor;
            LoadCorrections = LoadAllCorrections();
            Name = name;
        }

        public Task LoadCorrections { get; set; }

        /// <summary>
        /// Null or empty input gives false with a null result. A stored correction that is empty
        /// also counts as no correction.
        /// </summary>
        public bool TryCorrect(string possibleIncorrectWord, out string correctedWord)
        {
            if (string.IsNullOrEmpty(possibleIncorrectWord))
            {
                correctedWord = null;
                return false;
            }

            correctedWord = FindCorrectionForWord(possibleIncorrectWord);

            if (string.IsNullOrEmpty(correctedWord))
            {
                return false;
            }

            return true;
        }


        public string Name { get; }

        private async Task LoadAllCorrections()
        {
            await SqlExecutor.ExecuteAsync((connection) =>
            {
                using (var command = new SQLiteCommand($"select * from {CorrectionsTable} Where  { RemovedColumn } = 0"))
                {
                    command.Connection = connection;
                    var corrections = new Dictionary<string, string>();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var incorrect = (string)reader[IncorrectColumn];
                            var correct = (string)reader[CorrectColumn];

                            // If the table holds the same incorrect word twice, the row read last
                            // wins.
                            corrections[incorrect] = correct;
                        }
                    }

                    // The map is built in a local and swapped in only after the reader finishes,
                    // so lookups see either the old map or the complete new one.
                    Corrections = corrections;
                }
            });
        }

        protected void AddIncorrectToCorrectMapping(string incorrect, string correct)
        {
            Corrections[incorrect] = correct;
        }

        protected void RemoveIncorrectToCorrectMapping(string correct)
        {
            if (Corrections.Any(c => c.Value == correct))
            {
                // The matches are copied with ToList before removal because removing keys while
                // enumerating the dictionary would throw. Every key mapped to the given correction
                // is dropped.
                Corrections.Where(c => c.Value == correct).ToList().ForEach(x => { Corrections.Remove(x.Key); });
            }
        }

        private string FindCorrectionForWord(string possibleIncorrectWord)
        {
            string corrected = null;

            if (Corrections.TryGetValue(possibleIncorrectWord, out corrected))
            {
                return corrected;
            }

            return null;
        }
    }
}
