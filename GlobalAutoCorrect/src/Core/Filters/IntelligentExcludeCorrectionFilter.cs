/*
 * Rejects a correction when either its input word or its corrected word is listed in IAC_banned.
 */
using System.Data.SQLite;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Filters
{
    internal class IntelligentExcludeCorrectionFilter : ICorrectionFilter
    {
        private readonly ISqlExecution sqlExector;
        public string Name { get; }

        public IntelligentExcludeCorrectionFilter(ISqlExecution sqlExector, string name)
        {
            this.sqlExector = sqlExector;
            Name = name;
        }

        #region ICorrectionFilter 

        public bool ValidateCorrection(string inputWord, string correctedWord)
        {
            // Rejected outright only when both are empty; with one null, the parameter binds NULL,
            // "Word = NULL" never matches, and only the other word is checked.
            if (string.IsNullOrEmpty(inputWord) && string.IsNullOrEmpty(correctedWord)) { return false; }

            return IsWordValid(inputWord, correctedWord);
        }
        #endregion

        private bool IsWordValid(string inputWord, string outputWord)
        {
            return sqlExector.Execute((connection) =>
            {
                // One query covers both words, so a match on either one gives a non-zero count.
                using (var cmd = new SQLiteCommand("select count() from IAC_banned where Word = @inputWord OR Word = @outputWord ") { Connection = connection })
                {
                    cmd.Parameters.AddWithValue("inputWord", inputWord);
                    cmd.Parameters.AddWithValue("outputWord", outputWord);
                    var count = cmd.ExecuteScalar();
                    return ((long)count) == 0;
                }
            });
        }
    }
}
