/*
 * Rejects a correction when its input word appears in AutoCorrections with Removed = 1, whatever
 * the corrected word is. An empty or null input word is rejected before any query.
 */
using System.Data.SQLite;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Filters
{
    internal class UserInputExcludeCorrectionFilter : ICorrectionFilter
    {
        private readonly ISqlExecution sqlExecutor;
        public string Name { get; }

        public UserInputExcludeCorrectionFilter(ISqlExecution sqlExecutor, string name)
        {
            this.sqlExecutor = sqlExecutor;
            Name = name;
        }

        #region ICorrectionFilter
        public bool ValidateCorrection(string inputWord, string correctedWord)
        {
            if (string.IsNullOrEmpty(inputWord)) { return false; }

            return IsWordValid(inputWord);
        }

        #endregion

        private bool IsWordValid(string inputWord)
        {
            return sqlExecutor.Execute((connection) =>
            {
                // Counts only rows for this input word that are flagged as removed; any such row
                // blocks the correction.
                using (var cmd = new SQLiteCommand("select count(Removed) from AutoCorrections where Incorrect = @word And Removed = 1") { Connection = connection })
                {
                    cmd.Parameters.AddWithValue("word", inputWord);
                    var count = cmd.ExecuteScalar();
                    // COUNT comes back as a 64-bit integer, so it is cast to long.
                    return ((long)count) == 0;
                }
            });
        }
    }
}
