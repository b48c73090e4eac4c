/*
 * Removes suggested corrections whose word is listed in IAC_banned, comparing in lower case on
 * both sides. The constructor starts loading the banned words and exposes that work as
 * LoadBannedCorrections; until it completes, ApplyFilter checks against the empty initial set, so
 * callers need to await the task for the filter to take effect.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.IntelligentWordCorrection;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Filters
{
    internal class IntelligentSuggestionsFilter : ISuggestionsFilter
    {
        public IntelligentSuggestionsFilter(ISqlExecution sqlExector)
        {
            LoadBannedCorrections = LoadSolnoLioBannedCorrections(sqlExector);
        }

        #region ISuggestionsFilter
        public ISuggestedCorrections ApplyFilter(ISuggestedCorrections suggestedCorrections)
        {
            // The lambda reads the bannedWords field each time it runs, so it picks up the loaded
            // set even if it was created before loading finished.
            return new SuggestedCorrectionsFilter(suggestedCorrections, (ISuggestedCorrection sc) => !bannedWords.Contains(sc.Word.ToLower()));
        }

        /// <summary>
        /// Replacing this task does not reload the words; it only changes what callers can await.
        /// </summary>
        public Task LoadBannedCorrections { get; set; }
        #endregion

        private Task LoadSolnoLioBannedCorrections(ISqlExecution sqlExecution)
        {
            return sqlExecution.ExecuteAsync(connection =>
            {
                using (var command = new SQLiteCommand($"select Word from IAC_banned ") { Connection = connection })
                {
                    var newBannedWords = new HashSet<string>();

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var word = (string)reader[0];
                            newBannedWords.Add(word.ToLower());
                        }
                    }

                    // The new set is built fully before this one assignment, so readers see either
                    // the old set or the complete new one.
                    bannedWords = newBannedWords;
                }
            });
        }

        private HashSet<string> bannedWords = new HashSet<string>();
    }
}
