/*
 * Records and reports correction history in two SQLite tables. The correctionhistory table holds
 * one row per correct word, with first and last correction times and a counting flag. The
 * correctioncount table holds one row per incorrect and correct word pair, with a count and a
 * source. Add lower-cases the incorrect word and then increments an existing pair, adds a pair
 * under an existing history row, or inserts both rows. GetAll joins the tables into one entry per
 * correct word with summed counts. The counting methods check for a history row first.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.CorrectionHistory;
using GlobalAutoCorrect.Core.Dto;
using GlobalAutoCorrect.Core.RecordCorrections;
using GlobalAutoCorrect.Core.UserSettings;
using GlobalAutoCorrect.Database;
using GlobalAutoCorrect.UI.ViewModels.CorrectionModule;

namespace GlobalAutoCorrect.Core.Providers
{
    internal class DatabaseHistoricCorrectionsProvider : IRecordCorrections, IHistoricProvider
    {
        private readonly ISqlExecution sqlExecutor;
        private readonly IObservableUserSettingsRepository userSettingsRepository;

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler<RecorededCorrectionEventArgs> NewEntry = (a, b) => { };
        public event EventHandler<RecorededCorrectionEventArgs> RemoveEntry = (a, b) => { };
        public event EventHandler<RecorededCorrectionEventArgs> ResetCount = (a, b) => { };
        public event EventHandler<RecorededCorrectionEventArgs> AddCount = (a, b) => { };

        /// <summary>
        /// Both dependencies are required; a null for either throws ArgumentNullException.
        /// </summary>
        public DatabaseHistoricCorrectionsProvider(ISqlExecution sqlExecutor, IObservableUserSettingsRepository userSettingsRepository)
        {
            if (sqlExecutor == null)
            {
                throw new ArgumentNullException(nameof(sqlExecutor));
            }

            if (userSettingsRepository == null)
            {
                throw new ArgumentNullException(nameof(userSettingsRepository));
            }


            this.sqlExecutor = sqlExecutor;
            this.userSettingsRepository = userSettingsRepository;
        }

        /// <summary>
        /// Blank or whitespace arguments throw ArgumentNullException, checked in the order
        /// correctWord, source, incorrectWord. The pair is stored under the lower-cased incorrect
        /// word, but NewEntry carries the word as it was passed in and is raised on every path that
        /// does not throw.
        /// </summary>
        public void Add(string incorrectWord, string correctWord, string source)
        {
            if (string.IsNullOrWhiteSpace(correctWord))
            {
                throw new ArgumentNullException(nameof(correctWord));
            }

            if (string.IsNullOrWhiteSpace(source))
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (string.IsNullOrWhiteSpace(incorrectWord))
            {
                throw new ArgumentNullException(nameof(incorrectWord));
            }

            string incorrectWordLowered;

            // Lower-casing uses the current culture, so "Teh" and "teh" share one correctioncount
            // row.
            LowerCaseIncorrectWord(incorrectWord, out incorrectWordLowered);
            // Read before the existence check. When the pair is absent this is 0 and goes unused;
            // when the pair is present it is the stored count that the increment builds on.
            var count = GetCorrectionCountIfExist(incorrectWordLowered, correctWord);

            if (IsCorrectionCountInTheDb(incorrectWordLowered, correctWord))
            {
                IncrimentCorrectionCountsAndLastUpdateTime(incorrectWordLowered, correctWord, count);
                NewEntry(this, new RecorededCorrectionEventArgs(incorrectWord, correctWord, source));
                return;
            }

            // A correct word that already has a history row, reached before from another incorrect
            // word, needs only a new pair row and a fresh lastcorrected. Otherwise both rows are
            // created.
            if (HasCorrectionHistory(correctWord))
            {
                UpdateCorrectionHistoryAndAddCorrectionCount(incorrectWordLowered, correctWord, source);
            }
            else
            {
                InsertCorrectWordAndCorrectionCount(incorrectWordLowered, correctWord, source);
            }

            NewEntry(this, new RecorededCorrectionEventArgs(incorrectWord, correctWord, source));
        }

        private bool IsCaseInsensitiveMatch(string incorrectWord, string correctWord)
        {
            // Culture-aware comparison that ignores case. A correction such as "the" to "The"
            // matches and is recorded with count 0.
            return string.Equals(incorrectWord, correctWord, StringComparison.CurrentCultureIgnoreCase);
        }

        private void LowerCaseIncorrectWord(string incorrectWord, out string incorrectWordLowered)
        {
            incorrectWordLowered = incorrectWord.ToLower();
        }

        /// <summary>
        /// Returns every incorrect word stored against exactly this correct word, including pairs
        /// whose count is 0, or an empty list when there are none.
        /// </summary>
        public async Task<IEnumerable<string>> GetAnyIncorrectWordsCorrectedTo(string correctWord)
        {
            return await sqlExecutor.ExecuteAsync((connection) =>
            {
                var list = new List<string>();

                using (var command = new SQLiteCommand($"SELECT IncorrectWord FROM {TableNames.CorrectionCountTable} WHERE CorrectWord = @correctWord", connection))
                {
                    command.Parameters.AddWithValue("@correctWord", correctWord);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add((string)reader["IncorrectWord"]);
                        }
                    }
                    return list;
                }
            });
        }

        /// <summary>
        /// Like GetAnyIncorrectWordsCorrectedTo, but pairs each incorrect word with its stored
        /// count, which is read through its text form and parsed.
        /// </summary>
        public async Task<IEnumerable<IncorrectWordData>> GetAnyIncorrectWordsDataCorrectedTo(string correctWord)
        {
            return await sqlExecutor.ExecuteAsync((connection) =>
            {
                var list = new List<IncorrectWordData>();

                using (var command = new SQLiteCommand($"SELECT * FROM {TableNames.CorrectionCountTable} WHERE CorrectWord = @correctWord", connection))
                {
                    command.Parameters.AddWithValue("@correctWord", correctWord);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add(new IncorrectWordData((string)reader["IncorrectWord"], int.Parse(reader["Count"].ToString())));
                        }
                    }

                    return list;
                }
            });
        }

        /// <summary>
        /// Runs synchronously. Because of the inner join, a history row appears only if it has at
        /// least one correctioncount row. Rows are grouped by exact correct word: the first row for
        /// a word creates the entry with its counting flag and dates, and later rows only add
        /// attempts.
        /// </summary>
        public IEnumerable<IHistoricWordCorrection> GetAll()
        {
            var historicalCorrections = new List<HistoricWordCorrection>();

            sqlExecutor.Execute((connection) =>
            {

                using (var command = new SQLiteCommand(@"SELECT correctionhistory.correctword, correctionhistory.firstcorrected, correctionhistory.lastcorrected, correctionhistory.iscounting, correctioncount.incorrectWord, correctioncount.Count AS IncorrectCorrectionData, correctioncount.Source As Source from correctionhistory inner join correctioncount on correctionhistory.correctword = correctioncount.correctword", connection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var correctWord = reader["CorrectWord"].ToString();
                            var incorrectWord = reader["IncorrectWord"].ToString();
                            var incorrectCorrectionCount = int.Parse(reader["IncorrectCorrectionData"].ToString());
                            var source = reader["Source"].ToString();

                            // Linear search through the entries built so far. A word with three
                            // pair rows yields one entry with three attempts.
                            var existing = historicalCorrections.FirstOrDefault(c => c.CorrectWord == correctWord);
                            var isCaseInsensitvieMatch = IsCaseInsensitiveMatch(incorrectWord, correctWord);

                            if (existing != null)
                            {
                                var newIncorrectCorrection = new CorrectionCountViewModel(incorrectWord, incorrectCorrectionCount, source, isCaseInsensitvieMatch);
                                existing.CorrectionAttempts.Add(newIncorrectCorrection);
                                continue;
                            }

                            // The counting flag is true only when its text form is exactly "1".
                            var isCounting = reader["IsCounting"].ToString();
                            var correctionAttempts = new List<ICorrectionCount>();
                            correctionAttempts.Add(new CorrectionCountViewModel(incorrectWord, incorrectCorrectionCount, source, isCaseInsensitvieMatch));
                            // The total count starts at 0 here and is filled in by CalculateCounts
                            // once all rows have been read.
                            var historicalCorrection = new HistoricWordCorrection(correctWord, 0, isCounting.Equals("1"), correctionAttempts, (DateTime)reader["LastCorrected"], (DateTime)reader["FirstCorrected"]);
                            historicalCorrections.Add(historicalCorrection);
                        }
                    }
                }
            });

            CalculateCounts(historicalCorrections);

            return historicalCorrections;
        }

        /// <summary>
        /// Sums the attempt counts for each entry and skips null counts. For attempts teh=3 and
        /// hte=2 under "the", the entry gets 5.
        /// </summary>
        private void CalculateCounts(List<HistoricWordCorrection> historicalCorrections)
        {
            foreach (var historicalCorrection in historicalCorrections)
            {
                int? count = 0;

                foreach (var correctionData in historicalCorrection.CorrectionAttempts)
                {
                    if (correctionData.Count != null)
                    {
                        count += correctionData.Count;
                    }
                }

                historicalCorrection.SetCount(count);
            }
        }

        /// <summary>
        /// Clears the counting flag only; the stored counts stay. Throws ArgumentException when the
        /// word has no history row.
        /// </summary>
        public void StopCounting(string correctWord)
        {
            if (!DoesCorrectWordExistInCorrectionHistory(correctWord))
            {
                throw new ArgumentException(nameof(correctWord));
            }

            sqlExecutor.Execute((connection) =>
            {
                using (var command = new SQLiteCommand("Update correctionhistory Set iscounting = 0 Where correctword = @correctword"))
                {
                    command.Connection = connection;
                    command.Parameters.AddWithValue("correctword", correctWord);
                    command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Sets count to 0 on every pair row for the correct word without touching the counting
        /// flag or the dates. Throws ArgumentException when the word has no history row.
        /// </summary>
        public void ResetCounting(string correctWord)
        {
            if (!DoesCorrectWordExistInCorrectionHistory(correctWord))
            {
                throw new ArgumentException(nameof(correctWord));
            }

            sqlExecutor.Execute((connection) =>
            {
                using (var command = new SQLiteCommand("Update correctioncount Set count = 0 Where correctword = @correctword"))
                {
                    command.Connection = connection;
                    command.Parameters.AddWithValue("correctword", correctWord);
                    command.ExecuteNonQuery();
                }
            });
        }

        public void StartCounting(string correctWord)
        {
            if (!DoesCorrectWordExistInCorrectionHistory(correctWord))
            {
                throw new ArgumentException(nameof(correctWord));
            }

            sqlExecutor.Execute((connection) =>
            {
                using (var command = new SQLiteCommand("Update correctionhistory Set iscounting = 1 Where correctword = @correctword"))
                {
                    command.Connection = connection;
                    command.Parameters.AddWithValue("correctword", correctWord);
                    command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Unlike the counting methods, an unknown word is ignored and RemoveEntry is not raised.
        /// Pair rows are deleted before the history row within one transaction, and RemoveEntry
        /// fires after the commit.
        /// </summary>
        public void Delete(string correctWord)
        {
            if (!DoesCorrectWordExistInCorrectionHistory(correctWord))
            {
                return;
            }


            sqlExecutor.Execute((connection) =>
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "Delete From correctioncount Where correctword = @correctword";
                        command.Parameters.AddWithValue("correctword", correctWord);
                        command.ExecuteNonQuery();

                        command.CommandText = "Delete From correctionhistory Where correctword = @correctword";
                        command.Parameters.AddWithValue("@correctword", correctWord);
                        command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            });

            RemoveEntry(this, new RecorededCorrectionEventArgs(correctWord));
        }

        /// <summary>
        /// Stores the given value as the total word count setting, replacing whatever was there,
        /// and raises AddCount with the same value.
        /// </summary>
        public void AddToTotalCount(int ammount)
        {
            userSettingsRepository.Set(UserSettingKeys.TotalWordCount, ammount);

            AddCount(this, new RecorededCorrectionEventArgs(ammount));
        }

        /// <summary>
        /// Resets through ResetCounting, so an unknown word throws before ResetCount is raised.
        /// </summary>
        public void ResetAllCountsFor(string word)
        {
            ResetCounting(word);

            ResetCount(this, new RecorededCorrectionEventArgs(word));
        }


        private bool DoesCorrectWordExistInCorrectionHistory(string correctWord)
        {
            return sqlExecutor.Execute((connection) =>
            {
                using (var command = new SQLiteCommand("Select count(*) from CorrectionHistory where correctword = @correctword"))
                {
                    command.Connection = connection;
                    command.Parameters.AddWithValue("correctword", correctWord);
                    // SQLite returns count(*) as a 64-bit integer, hence the cast to long before
                    // the comparison.
                    return (long)command.ExecuteScalar() > 0;
                }
            });
        }

        /// <summary>
        /// Creates the history row and the first pair row within one transaction. A case-only match
        /// gives count 0, and the same value seeds iscounting, so such a word starts with the flag
        /// at 0. The insert-or-replace overwrites a pair row that already exists.
        /// </summary>
        private void InsertCorrectWordAndCorrectionCount(string incorrectWord, string correctWord, string source)
        {
            var count = 1;

            if (IsCaseInsensitiveMatch(incorrectWord, correctWord))
            {
                count = 0;
            }

            sqlExecutor.Execute((connection) =>
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "Insert Into correctionhistory (correctword, firstcorrected, lastcorrected, iscounting)" +
                        "Select @correctword, datetime('now'), datetime('now'), @count";
                        command.Parameters.AddWithValue("correctword", correctWord);
                        command.Parameters.AddWithValue("count", count);
                        command.ExecuteNonQuery();

                        command.CommandText = "Insert or replace Into correctioncount (incorrectword, correctword, count, source)" +
                        " Select @incorrectword, @correctword, @count, @source";
                        command.Parameters.AddWithValue("@correctword", correctWord);
                        command.Parameters.AddWithValue("@incorrectword", incorrectWord);
                        command.Parameters.AddWithValue("@count", count);
                        command.Parameters.AddWithValue("@source", source);
                        command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            });
        }

        /// <summary>
        /// Used when the correct word already has history. It refreshes lastcorrected and inserts
        /// the new pair with count 1, or 0 for a case-only match.
        /// </summary>
        private void UpdateCorrectionHistoryAndAddCorrectionCount(string incorrectWord, string correctWord, string source)
        {
            var count = 1;

            if (IsCaseInsensitiveMatch(incorrectWord, correctWord))
            {
                count = 0;
            }

            sqlExecutor.Execute((connection) =>
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "Update correctionhistory Set lastcorrected = DateTime('now') Where correctword = @correctword";
                        command.Parameters.AddWithValue("correctword", correctWord);
                        command.ExecuteNonQuery();

                        command.CommandText = "Insert Into correctioncount (incorrectword, correctword, count, source)" +
                        " Select @incorrectword, @correctword, @count, @source";
                        command.Parameters.AddWithValue("@correctword", correctWord);
                        command.Parameters.AddWithValue("@incorrectword", incorrectWord);
                        command.Parameters.AddWithValue("@count", count);
                        command.Parameters.AddWithValue("@source", source);
                        command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            });
        }

        /// <summary>
        /// Returns true when a history row for the correct word has a non-empty correctword, and
        /// false when no rows exist.
        /// </summary>
        private bool HasCorrectionHistory(string correctWord)
        {

            return sqlExecutor.Execute((connection) =>
            {
                using (var command = new SQLiteCommand("Select * from correctionhistory where correctword = @correctWord"))
                {
                    command.Connection = connection;
                    command.Parameters.AddWithValue("correctWord", correctWord);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (!string.IsNullOrEmpty(reader["correctword"].ToString()))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            });
        }

        /// <summary>
        /// Called only when the pair row exists, so a missing history row means the tables
        /// disagree, and SqlNullValueException is thrown. The new count is the stored count plus
        /// one, so 4 becomes 5, except that a case-only match is set to 0. Both updates run in one
        /// transaction bound to the command.
        /// </summary>
        private void IncrimentCorrectionCountsAndLastUpdateTime(string incorrectWord, string correctWord, int count)
        {

            if (!HasCorrectionHistory(correctWord))
            {
                throw new SqlNullValueException("Correction history null although CorrectWord found in IncorrectCorrectionData");
            }

            if (IsCaseInsensitiveMatch(incorrectWord, correctWord))
            {
                count = 0;
            }
            else
            {
                count++;
            }

            sqlExecutor.Execute((connection) =>
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = "Update correctioncount Set count = @count Where correctword = @correctword and incorrectword = @incorrectword";
                        command.Parameters.AddWithValue("count", count);
                        command.Parameters.AddWithValue("correctword", correctWord);
                        command.Parameters.AddWithValue("incorrectword", incorrectWord);
                        command.ExecuteNonQuery();

                        command.CommandText = "Update correctionhistory Set lastcorrected = DateTime('now') Where correctword = @correctword";
                        command.Parameters.AddWithValue("correctword", correctWord);
                        command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            });
        }

        /// <summary>
        /// Returns the parsed count of the first matching pair row whose Count is non-empty, or 0
        /// when there is none.
        /// </summary>
        private int GetCorrectionCountIfExist(string incorrectWord, string correctWord)
        {
            return sqlExecutor.Execute((connection) =>
            {
                using (var command = new SQLiteCommand("Select * from correctioncount where IncorrectWord = @incorrectWord And correctword = @correctWord"))
                {
                    command.Connection = connection;
                    command.Parameters.AddWithValue("correctWord", correctWord);
                    command.Parameters.AddWithValue("incorrectWord", incorrectWord);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var count = reader["Count"].ToString();

                            if (!string.IsNullOrEmpty(count))
                            {
                                return int.Parse(count);
                            }
                        }
                    }
                    return 0;
                }
            });
        }

        /// <summary>
        /// Runs the same query as GetCorrectionCountIfExist and returns true only when a matching
        /// pair row has a non-empty Count.
        /// </summary>
        private bool IsCorrectionCountInTheDb(string incorrectWord, string correctWord)
        {
            return sqlExecutor.Execute((connection) =>
            {
                using (var command = new SQLiteCommand("Select * from correctioncount where IncorrectWord = @incorrectWord And correctword = @correctWord"))
                {
                    command.Connection = connection;
                    command.Parameters.AddWithValue("correctWord", correctWord);
                    command.Parameters.AddWithValue("incorrectWord", incorrectWord);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (!string.IsNullOrEmpty(reader["Count"].ToString()))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            });
        }
    }
}
