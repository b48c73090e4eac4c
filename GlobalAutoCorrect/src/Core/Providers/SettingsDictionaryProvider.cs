namespace GlobalAutoCorrect.Core.Providers
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Text;
    using System.Threading.Tasks;
    using GlobalAutoCorrect.Database;

    /// <summary>
    /// Incharge of providing the word dictionaries.
    /// </summary>
    internal class SettingsDictionaryProvider : ISettingsDictionaryProvider
    {
        /// <summary>
        /// The name of the table which contains the word
        /// and its respective categories
        /// </summary>
        public static readonly string WordListTableName = "WordList";

        /// <summary>
        /// The name of the column which contains the words
        /// </summary>
        public static readonly string WordColumnName = "Word";

        /// <summary>
        /// The name of the column which contains the word text
        /// list categories.
        /// </summary>
        public static readonly string WordListTextColumnName = "WordTextList";

        /// <summary>
        /// The name of the column which contains the word dictionaries
        /// list categories.
        /// </summary>
        public static readonly string WordListDictionaryColumnName = "WordDictionaryList";

        /// <summary>
        /// The name of the table which contains word category mappings.
        /// This allows the word ignore table to hold only topics
        /// </summary>
        public static readonly string WordCategoryMappingsTableName = "WordCategoryMappings";

        /// <summary>
        /// The name of the column which contains the Topic
        /// </summary>
        public static readonly string TopicColumnName = "Topic";

        /// <summary>
        /// The name of the column which contains the Categoryname
        /// </summary>
        public static readonly string CategoryColumnName = "Category";

        private readonly ISqlExecution sqlExecution;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsDictionaryProvider"/> class.
        /// </summary>
        /// <param name="sqlExecution">Instance of <see cref="ISqlExecution"/></param>
        public SettingsDictionaryProvider(ISqlExecution sqlExecution)
        {
            this.sqlExecution = sqlExecution;
        }

        /// <summary>
        /// Gets all words for a given categories from the database.
        /// </summary>
        /// <param name="categories">The categories you wish to return words to.</param>
        /// <param name="columnName">The name of the category column <see cref="WordListTableName"/> table.</param>
        /// <returns>
        /// A list of all words for a given <param name="categories"></param>
        /// </returns>
        /// <exception cref="ArgumentNullException">Categories cannot be null</exception>
        public async Task<List<string>> GetAllWordsForCategories(List<string> categories, string columnName)
        {
            if (categories == null)
            {
                throw new ArgumentNullException(nameof(categories));
            }

            var words = new List<string>();

            if (categories.Count == 0)
            {
                return words;
            }

            await this.sqlExecution.ExecuteAsync(connection =>
            {
                var command = new SQLiteCommand(connection);
                StringBuilder queryString = new StringBuilder($"SELECT DISTINCT {WordColumnName} FROM {WordListTableName} WHERE");

                //Build WHERE query.
                for (int i = 0; i < categories.Count; i++)
                {
                    var parameterName = "@category" + i;
                    queryString.Append($" INSTR({columnName}, {parameterName}) > 0");
                    command.Parameters.AddWithValue(parameterName, categories[i]);

                    if (i < categories.Count - 1)
                    {
                        queryString.Append(" OR");
                    }
                }

                command.CommandText = queryString.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        words.Add(reader[SettingsDictionaryProvider.WordColumnName].ToString());
                    }
                }
            }).ConfigureAwait(false);

            return words;
        }

        /// <summary>
        /// Gets the word category mappings from the database
        /// </summary>
        /// <returns>A dictionary containing the topic word as a key to all the categories it belongs in.</returns>
        public async Task<Dictionary<string, string>> GetWordCategoryMappings()
        {
            Dictionary<string, string> wordCategoryMappings = new Dictionary<string, string>();

            await this.sqlExecution.ExecuteAsync(connection =>
            {
                using (var reader = new SQLiteCommand($"SELECT * FROM {WordCategoryMappingsTableName}", connection).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        wordCategoryMappings.Add(reader[TopicColumnName].ToString(), reader[CategoryColumnName].ToString());
                    }
                }
            }).ConfigureAwait(false);

            return wordCategoryMappings;
        }
    }
}
