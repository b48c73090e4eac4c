/*
 * Reads word senses, definitions, examples and similar words from a SQLite dictionary through the
 * injected ISqlExecution, running one parameterized query per call.
 * GetWordTypeSenseNumberAndIdForWord builds the list of WordSense objects for a word. The
 * Get...ForWordSenses methods take that list back, fill in fields on the entries whose word type
 * and sense number match each row, and return the same list, ignoring rows that match no entry.
 * Every method except GetBestDefinition uppercases the word first, because SQLite's default '='
 * comparison is case-sensitive. Definitions are selected through HEX(), turned back into bytes by
 * StringToByteArray and decoded as UTF-7.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.WordSenses;

namespace GlobalAutoCorrect.Core.Providers
{

    internal class WordWebSqLiteDictionaryProvider : IDictionaryProvider
    {
        public static readonly string WordSenseTable = "word_senses";
        public static readonly string DefinitionsTable = "definitions";
        public static readonly string EquivalentWordColumn = "equiv_word";
        public static readonly string WordTypeColumn = "word_type";
        public static readonly string SenseColumn = "sense_no";
        public static readonly string IdColumn = "ID";
        public static readonly string DefinitionColumn = "Definition";

        private readonly Database.ISqlExecution sqlExecutor;

        private SQLiteCommand getWordSensesCommand;
        /// <summary>
        /// Decodes definition bytes in GetDefinitionsForWordSenses; GetBestDefinition uses
        /// Encoding.UTF7 directly, which is the same encoding.
        /// </summary>
        Encoding enc = Encoding.UTF7;
        

        public WordWebSqLiteDictionaryProvider(Database.ISqlExecution sqlExecutor)
        {
            this.sqlExecutor = sqlExecutor;
        }

        /// <summary>
        /// Picks one word type for the word with the subquery, then returns the definition of the
        /// lowest-numbered sense of that type. The word is matched as passed, without uppercasing.
        /// </summary>
        public async Task<string> GetBestDefinition(string word)
        {
            string definition = null;
            await sqlExecutor
                .ExecuteAsync(connection =>
                {
                    // Because MIN is used without GROUP BY, the query yields exactly one row.
                    // SQLite takes the bare definition column from the row that holds the minimum
                    // sense_no. When nothing matches, both values are NULL.
                    using (var command =
                        new SQLiteCommand(
                            " " +
                            "SELECT MIN(w2.sense_no), Hex(def.definition) as definition FROM " + WordSenseTable + " AS w2 " +
                            " INNER JOIN " + DefinitionsTable + " def ON w2.id = def.id " +
                            " WHERE w2.equiv_word = @word AND w2.word_type =  (SELECT word_type " +
                            " FROM " + WordSenseTable +
                            " WHERE equiv_word = @word " +
                            " GROUP BY word_type " +
                            " ORDER BY sense_no DESC LIMIT 1) " +
                            " ", connection))
                    {
                        command.Parameters.AddWithValue("@word", word);
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                 // The loop keeps the last row read, which here is the only row. A
                                 // NULL column's ToString gives an empty string, which decodes to
                                 // an empty definition.
                                 definition = reader["Definition"].ToString();
                            }
                        }
                    }
                })
                .ConfigureAwait(false);

            return Encoding.UTF7.GetString(StringToByteArray(definition));
        }

        /// <summary>
        /// Rejects null, empty and whitespace input, then returns one WordSense per matching
        /// word_senses row, or an empty list if none match.
        /// </summary>
        public async Task<List<WordSense>> GetWordTypeSenseNumberAndIdForWord(string word)
        {
            if (string.IsNullOrWhiteSpace(word))
            {
                throw new ArgumentNullException("word");
            }

            word = word.ToUpper();

            var wordSenses = new List<WordSense>();

            await sqlExecutor
                .ExecuteAsync(connection =>
                {
                    using (var command = new SQLiteCommand("SELECT id, word_type, sense_no FROM word_senses where equiv_word = @word ", connection))
                    {
                        command.Parameters.AddWithValue("@word", word);
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Values are read as text and parsed, so a non-integer column
                                // throws a FormatException. The constructor argument order is
                                // word_type, sense_no, id.
                                wordSenses.Add(new WordSense(int.Parse(reader["word_type"].ToString()), 
                                               int.Parse(reader["sense_no"].ToString()), int.Parse(reader["id"].ToString())));
                            }
                        }
                    }
                })
                .ConfigureAwait(false);

            return wordSenses;
        }
        /// <summary>
        /// Converts each pair of hex digits starting at an even index into a byte, so "4869"
        /// becomes {0x48, 0x69}. An odd-length string makes the final Substring throw, and an empty
        /// string gives an empty array.
        /// </summary>
        private static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                .ToArray();
        }
  
        /// <summary>
        /// Only a null word is rejected here, whereas the other list methods also reject
        /// whitespace. The left outer join returns senses that have no definitions row as well.
        /// </summary>
        public async Task<List<WordSense>> GetDefinitionsForWordSenses(List<WordSense> wordSenses, string word)
        {
            if (word == null) throw new ArgumentNullException("word");

            word = word.ToUpper();

            await sqlExecutor
                .ExecuteAsync(connection =>
                {
                    using (var command = new SQLiteCommand("select w.word_type, w.sense_no, HEX(d.definition) from word_senses AS w left outer join definitions AS d ON d.id = w.id where w.equiv_word = @word", connection))
                    {
                        command.Parameters.AddWithValue("@word", word);
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var wordType = int.Parse(reader["word_type"].ToString());
                                var senseNo = int.Parse(reader["sense_no"].ToString());
                                // A sense is matched on word type and sense number only, and only
                                // the first such entry in the list is updated.
                                var sense = wordSenses.FirstOrDefault(x => x.WordType == wordType && x.SenseNo == senseNo);

                                if (sense != null)
                                {
                                    // The column is looked up by its expression text because the
                                    // query gives it no alias. A missing definition comes back as
                                    // an empty string, which sets Definition to "".
                                    sense.Definition = enc.GetString(StringToByteArray(reader["HEX(d.definition)"].ToString()));
                                }
                            }
                        }
                    }
                })
                .ConfigureAwait(false);

            return wordSenses;
        }


        public async Task<List<WordSense>> GetExamplesForWordSenses(List<WordSense> wordSenses, string word)
        {
            if (string.IsNullOrWhiteSpace(word)) throw new ArgumentNullException();
            word = word.ToUpper();

            await sqlExecutor
                .ExecuteAsync(connection =>
                {
                    // Examples are joined on the word_sense column, not on id.
                    using (var command = new SQLiteCommand("select w.word_type, w.sense_no, e.example from word_senses AS w left outer join examples AS e ON e.word_sense = w.word_sense where w.equiv_word = @word", connection))
                    {
                        command.Parameters.AddWithValue("@word", word);
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var wordType = int.Parse(reader["word_type"].ToString());
                                var senseNo = int.Parse(reader["sense_no"].ToString());
                                var sense = wordSenses.FirstOrDefault(x => x.WordType == wordType && x.SenseNo == senseNo);

                                if (sense != null)
                                {
                                    // When a sense has several examples, each row overwrites the
                                    // last, so the final row read wins. A sense with no example
                                    // gets an empty string.
                                    sense.ExampleUsage = reader["example"].ToString();
                                }
                            }
                        }
                    }
                })
                .ConfigureAwait(false);

            return wordSenses;
        }

        public async Task<List<WordSense>> GetSimilarWordsForWordSensesFromWordSenseTable(List<WordSense> wordSenses, string word)
        {
            if (string.IsNullOrWhiteSpace(word)) throw new ArgumentNullException();
            word = word.ToUpper();

            await sqlExecutor
                .ExecuteAsync(connection =>
                {
                    // Similar words are the other word_senses rows that share the sense's id but
                    // have a different equiv_word. Each such row calls AddSimilarWord once.
                    using (var command = new SQLiteCommand("SELECT w1.word_type, w1.sense_no, w2.word FROM word_senses as w1 " +
                                                    "INNER join word_senses as w2 on w1.id = w2.id " +
                                                    "where w1.equiv_word = @word and w1.equiv_word <> w2.equiv_word", connection))
                    {
                        command.Parameters.AddWithValue("@word", word);
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var wordType = int.Parse(reader["word_type"].ToString());
                                var senseNo = int.Parse(reader["sense_no"].ToString());
                                var sense = wordSenses.FirstOrDefault(x => x.WordType == wordType && x.SenseNo == senseNo);

                                if (sense != null)
                                {
                                    sense.AddSimilarWord(reader["word"].ToString());
                                }                                
                            }
                        }
                    }
                })
                .ConfigureAwait(false);

            return wordSenses;
        }

        public async Task<List<WordSense>> GetSimilarWordsForWordSensesFromSimilarTable(List<WordSense> wordSenses, string word)
        {
            if (word == null) throw new ArgumentNullException("word");
            word = word.ToUpper();

            await sqlExecutor
                .ExecuteAsync(connection =>
                {
                    // The similar table links a sense id (id1) to another sense id (id2), and the
                    // subquery turns id2 into that sense's word. Because the WHERE clause requires
                    // ws.id = result.id1, senses with no similar entry produce no row despite the
                    // outer join.
                    using (var command = new SQLiteCommand("SELECT result.word, ws.word_type, ws.sense_no " +
                                                    "FROM word_senses as ws " +
                                                    "LEFT OUTER JOIN( " +
                                                    "SELECT w.word, s.id1 " +
                                                    "FROM similar as s join word_senses as w " +
                                                    "WHERE s.id2 = w.id) as result " +
                                                    "where ws.equiv_word = @word and ws.id = result.id1", connection))
                    {
                        command.Parameters.AddWithValue("@word", word);
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var wordType = int.Parse(reader["word_type"].ToString());
                                var senseNo = int.Parse(reader["sense_no"].ToString());
                                var sense = wordSenses.FirstOrDefault(x => x.WordType == wordType && x.SenseNo == senseNo);

                                if (sense != null)
                                {
                                    sense.AddSimilarWord(reader["word"].ToString());
                                }
                            }
                        }
                    }
                })
                .ConfigureAwait(false);

            return wordSenses;


        }
    }
}
