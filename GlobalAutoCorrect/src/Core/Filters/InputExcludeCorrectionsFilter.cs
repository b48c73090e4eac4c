/*
 * Rejects a correction when its input word has a row in AutoCorrections marked Removed = 1; the
 * corrected word is not looked at. A null or empty input word is rejected without querying.
 */
using System.Data.SQLite;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Filters
{
    internal class InputExcludeCorrectionsFilter :  ICorrectionFilter
    {
        private readonly ISqlExecution sqlExector;
        public string Name { get; }

        public InputExcludeCorrectionsFilter(ISqlExecution sqlExector, string name)
        {
            this.sqlExector = sqlExector;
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
            return sqlExector.Execute((connection) =>
            {
                // Counts rows for this input word that are marked removed; zero means the
                // correction may proceed.
                using (var cmd = new SQLiteCommand("select count(Removed) from AutoCorrections where Incorrect = @word And Removed = 1") { Connection = connection })
                {
                    cmd.Parameters.AddWithValue("word", inputWord);
                    var count = cmd.ExecuteScalar();
                    // SQLite returns COUNT as a 64-bit integer, hence the cast to long.
                    return ((long)count) == 0;
                }
            });
        }
    }
}
