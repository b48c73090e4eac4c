namespace GlobalAutoCorrect.Core.Providers
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;
    using System.Threading.Tasks;
    using GlobalAutoCorrect.Core.Logging;
    using GlobalAutoCorrect.Database;

    /// <summary>
    /// Inherits DatabaseCorrectionProvider, implements IUpdatableCorrectionProvider
    /// and provides a way to Add and Remove corrections from the user corrections table.
    /// </summary>
    internal class UpdatableDatabaseCorrectionProvider : DatabaseCorrectionProvider, IUpdatableCorrectionProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatableDatabaseCorrectionProvider"/> class.
        /// </summary>
        /// <param name="sqlExecutor">The SQL executor.</param>
        /// <param name="name">The name.</param>
        public UpdatableDatabaseCorrectionProvider(ISqlExecution sqlExecutor, string name) : base(sqlExecutor, name)
        {
        }

        /// <summary>
        /// Adds an incorrect -> correct mapping for future corrections.
        /// </summary>
        /// <param name="incorrectWord">The word which was incorrect</param>
        /// <param name="correctWord">The word to fix it</param>
        public async Task AddCorrection(string incorrectWord, string correctWord)
        {
            if (string.IsNullOrWhiteSpace(incorrectWord))
            {
                throw new ArgumentNullException(nameof(incorrectWord));
            }

            if (string.IsNullOrWhiteSpace(correctWord))
            {
                throw new ArgumentNullException(nameof(correctWord));
            }

            // Only table and column names go into the SQL text; both words are bound as
            // parameters. Where the row clashes on a unique constraint, INSERT OR REPLACE
            // overwrites it, so re-adding a pair sets the removed flag back to 0.
            await this.SqlExecutor.ExecuteAsync(connection =>
            {
                var command = new SQLiteCommand($"INSERT OR REPLACE INTO {CorrectionsTable} ({CorrectColumn},{IncorrectColumn},{RemovedColumn} ) VALUES (@correct,@incorrect,0)",
                connection);

                command.Parameters.AddWithValue("@correct", correctWord);
                command.Parameters.AddWithValue("@incorrect", incorrectWord);

                command.ExecuteNonQuery();
            }).ConfigureAwait(false);

            // Match any future corrections to the active correction
            this.AddIncorrectToCorrectMapping(incorrectWord, correctWord);
        }

        /// <summary>
        /// Removes the specified correction from the active correction provider, ignoring future corrections for the specified incorrect words.
        /// </summary>
        /// <param name="correctWord">The correct word.</param>
        /// <param name="incorrectWords">The incorrect words.</param>
        /// <exception cref="ArgumentNullException">
        /// correctWord is null or whitespace
        /// or
        /// incorrect words is either null or there are no incorrect words.
        /// </exception>
        public Task RemoveCorrection(string correctWord, List<string> incorrectWords)
        {
            if (string.IsNullOrWhiteSpace(correctWord))
            {
                throw new ArgumentNullException(nameof(correctWord));
            }

            // An empty list is rejected with ArgumentNullException. This method is not async, so
            // these argument exceptions are thrown directly rather than placed in the returned
            // task.
            if (incorrectWords.Count < 1)
            {
                throw new ArgumentNullException(nameof(incorrectWords));
            }

            return this.SqlExecutor.ExecuteAsync(connection =>
            {
                // All rows and the banned entry commit together. If any insert throws, the
                // transaction is disposed without Commit and nothing is kept.
                using (var transaction = connection.BeginTransaction())
                {
                    foreach (var incorrectWord in incorrectWords)
                    {
                        // The pairs are not deleted. Each one is written with removed = 1, so the
                        // row stays on record as removed.
                        var command = new SQLiteCommand("INSERT OR REPLACE INTO " + CorrectionsTable + " (" + IncorrectColumn + ", " + CorrectColumn + "," + RemovedColumn + " ) VALUES( @incorrectWord, @correct, 1) ",
                            connection);

                        command.Parameters.AddWithValue("@correct", correctWord);
                        command.Parameters.AddWithValue("@incorrectWord", incorrectWord);

                        command.ExecuteNonQuery();
                    }

                    // The correct word itself is stored in the banned table, once per call.
                    var commandBanned = new SQLiteCommand("INSERT OR REPLACE INTO " + BannedTable + " (" + BannedColumn + " ) VALUES(@word)",
                        connection);

                    commandBanned.Parameters.AddWithValue("@word", correctWord);

                    commandBanned.ExecuteNonQuery();

                    transaction.Commit();
                }

                // The in-memory mapping is dropped only after the commit succeeds, inside the
                // executor callback.
                this.RemoveIncorrectToCorrectMapping(correctWord);
            });
        }
    }
}
