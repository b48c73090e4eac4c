/*
 * Rejects a correction when its corrected word is listed in IAC_banned, whatever the input word
 * is. An empty or null corrected word is rejected without querying.
 */
using System.Data.SQLite;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Filters
{
    internal class UserOutputExcludeCorrectionFilter : ICorrectionFilter
    {
        private readonly ISqlExecution sqlExecutor;
        public string Name { get; }

        public UserOutputExcludeCorrectionFilter(ISqlExecution sqlExecutor, string name)
        {
            this.sqlExecutor = sqlExecutor;
            Name = name;
        }

        #region ICorrectionFilter
        public bool ValidateCorrection(string inputWord, string correctedWord)
        {
            if (string.IsNullOrEmpty(correctedWord)) { return false; }

            return IsWordValid(correctedWord);
        }

        #endregion

        private bool IsWordValid(string correctedWord)
        {
            return sqlExecutor.Execute((connection) =>
            {
                // The word is bound as a parameter; the interpolated string has no placeholders.
                using (var cmd = new SQLiteCommand($"select count() from IAC_banned where word = @outputWord") {Connection = connection})
                {
                    cmd.Parameters.AddWithValue("outputWord", correctedWord);
                    var count = cmd.ExecuteScalar();
                    // Zero matches means the corrected word is not banned.
                    return ((long)count) == 0;
                }
            });
        }
    }
}
